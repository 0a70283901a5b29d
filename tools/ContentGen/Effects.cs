using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ContentGen
{
	/// <summary>
	/// Pass-through effects in MonoGame's OpenGL effect format (MGFX version 10, profile 0 = GLSL),
	/// each with one technique of one pass, declaring every parameter the code sets so that
	/// Parameters["..."] finds it with the class and size the code's SetValue expects.
	/// </summary>
	public static class Effects
	{
		/// <summary>
		/// Effect name, the parameters the code sets on it ("name:type", type float, float2,
		/// float3, float4 or float4x4), and for an effect drawn without SpriteBatch its matrix and
		/// colour parameters.
		///
		/// Without a matrix the effect is a sprite effect, drawn through SpriteBatch (Begin with
		/// the effect, or pass.Apply() after an immediate Begin): a pixel shader only, texture 0
		/// times the vertex colour, as XNA sprite effects were written, so the pass keeps
		/// SpriteBatch's own vertex shader and transform.
		///
		/// With a matrix (vertices drawn with DrawUserIndexedPrimitives) the pass has its own
		/// vertex shader, position times the matrix, and fills with the colour parameter.
		/// </summary>
		static readonly (string Name, string Parameters, string Matrix, string Colour)[] EffectList = new (string, string, string, string)[]
		{
			// Resources/EffectsResource.cs, GamePlay/Dialog.cs
			("HLSL/rays", "pixelSize:float2 Viewport:float2 strength:float center:float2 imageSize:float2 phase:float", null, null),
			("HLSL/textScroll", "Viewport:float2 limits:float2 border:float textColor:float4", null, null),
			// Graphics/PostProcessor.cs
			("HLSL/lightup", "Position:float2 Intensity:float4 Radius:float Strength:float", null, null),
			// Graphics/LightningBolt.cs
			("HLSL/LightningDraw", "WorldViewProjection:float4x4 InteriorColor:float4 ExteriorColor:float4", "WorldViewProjection", "InteriorColor"),
			("HLSL/LightningGlow", "WorldViewProjection:float4x4 ExteriorColor:float4 GlowIntensity:float", "WorldViewProjection", "ExteriorColor"),
		};

		public static void Write(string outDir)
		{
			foreach (var e in EffectList)
			{
				byte[] mgfx = Build(e.Parameters.Split(' ', StringSplitOptions.RemoveEmptyEntries), e.Matrix, e.Colour);
				Xnb.Write(outDir, e.Name, new[] { Xnb.EffectReader }, w =>
				{
					w.Write7BitEncodedInt(1);
					w.Write(mgfx.Length);
					w.Write(mgfx);
				});
			}
			Console.WriteLine("ContentGen: {0} effects", EffectList.Length);
		}

		// EffectParameterClass and EffectParameterType values.
		const byte ClassScalar = 0, ClassVector = 1, ClassMatrix = 2, ClassObject = 3;
		const byte TypeSingle = 3, TypeTexture2D = 7;

		class Parameter
		{
			public string Name;
			public byte Class, Type, Rows, Columns;
			public int Register;
		}

		static byte[] Build(string[] declarations, string matrix, string colour)
		{
			// Parameter 0, "Texture", feeds sampler 0 (the texture SpriteBatch draws), as in
			// MonoGame's SpriteEffect. Each numeric parameter gets its own registers (vec4 rows)
			// in the one constant buffer.
			List<Parameter> parameters = new List<Parameter>();
			parameters.Add(new Parameter { Name = "Texture", Class = ClassObject, Type = TypeTexture2D });
			int registers = 0;
			foreach (string declaration in declarations)
			{
				string[] parts = declaration.Split(':');
				Parameter p = new Parameter { Name = parts[0], Type = TypeSingle, Rows = 1, Register = registers };
				switch (parts[1])
				{
					case "float": p.Class = ClassScalar; p.Columns = 1; break;
					case "float2": p.Class = ClassVector; p.Columns = 2; break;
					case "float3": p.Class = ClassVector; p.Columns = 3; break;
					case "float4": p.Class = ClassVector; p.Columns = 4; break;
					case "float4x4": p.Class = ClassMatrix; p.Rows = 4; p.Columns = 4; break;
					default: throw new ArgumentException("unknown parameter type " + declaration);
				}
				registers += p.Rows;
				parameters.Add(p);
			}
			registers = Math.Max(registers, 1);

			MemoryStream stream = new MemoryStream();
			BinaryWriter w = new BinaryWriter(stream, Encoding.UTF8);

			// Constant buffers: name, size in bytes, (parameter index, byte offset) pairs.
			w.Write(1);
			w.Write("uniforms_vec4");
			w.Write((short)(registers * 16));
			w.Write(parameters.Count - 1);
			for (int i = 1; i < parameters.Count; i++)
			{
				w.Write(i);
				w.Write((ushort)(parameters[i].Register * 16));
			}

			// Shaders: 0 the pixel shader, 1 the vertex shader if any.
			if (matrix == null)
			{
				w.Write(1);
				WriteShader(w, false, SpritePixelShader(registers), true, null);
			}
			else
			{
				w.Write(2);
				WriteShader(w, false, ColourPixelShader(registers, parameters.Find(p => p.Name == colour).Register), false, null);
				WriteShader(w, true, VertexShader(registers, parameters.Find(p => p.Name == matrix).Register), false, "vs_v0");
			}

			w.Write(parameters.Count);
			foreach (Parameter p in parameters)
			{
				w.Write(p.Class);
				w.Write(p.Type);
				w.Write(p.Name);
				w.Write("");
				w.Write(0);
				w.Write(p.Rows);
				w.Write(p.Columns);
				w.Write(0);
				w.Write(0);
				if (p.Type == TypeSingle)
				{
					for (int i = 0; i < p.Rows * p.Columns; i++)
					{
						w.Write(0f);
					}
				}
			}

			// One technique with one pass: vertex shader index (-1 keeps the current one), pixel
			// shader index, and no blend, depth or rasterizer state of its own.
			w.Write(1);
			w.Write("Technique1");
			w.Write(0);
			w.Write(1);
			w.Write("Pass1");
			w.Write(0);
			w.Write(matrix == null ? -1 : 1);
			w.Write(0);
			w.Write(false);
			w.Write(false);
			w.Write(false);

			w.Write(0x5846474D);
			w.Flush();
			byte[] body = stream.ToArray();

			// Header: "MGFX", version 10, profile 0 (OpenGL), and the key MonoGame caches the
			// effect under, which must differ between different effects.
			MemoryStream result = new MemoryStream();
			BinaryWriter h = new BinaryWriter(result);
			h.Write(0x5846474D);
			h.Write((byte)10);
			h.Write((byte)0);
			h.Write(Hash(body));
			h.Write(body);
			h.Flush();
			return result.ToArray();
		}

		/// <summary>
		/// One shader: stage, GLSL text, sampler ps_s0 on texture slot 0 bound to parameter 0,
		/// constant buffer 0, and for a vertex shader its position attribute.
		/// </summary>
		static void WriteShader(BinaryWriter w, bool isVertex, string glsl, bool sampler, string positionAttribute)
		{
			byte[] code = Encoding.ASCII.GetBytes(glsl);
			w.Write(isVertex);
			w.Write(code.Length);
			w.Write(code);
			if (sampler)
			{
				w.Write((byte)1);
				w.Write((byte)0);
				w.Write((byte)0);
				w.Write((byte)0);
				w.Write(false);
				w.Write("ps_s0");
				w.Write((byte)0);
			}
			else
			{
				w.Write((byte)0);
			}
			w.Write((byte)1);
			w.Write((byte)0);
			if (positionAttribute != null)
			{
				w.Write((byte)1);
				w.Write(positionAttribute);
				w.Write((byte)0);
				w.Write((byte)0);
				w.Write((short)0);
			}
			else
			{
				w.Write((byte)0);
			}
		}

		/// <summary>
		/// MonoGame's sprite pixel shader: texture 0 times the vertex colour, with the varyings of
		/// SpriteBatch's vertex shader.
		/// </summary>
		static string SpritePixelShader(int registers)
		{
			return "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n\n" +
				"uniform vec4 uniforms_vec4[" + registers + "];\n" +
				"uniform sampler2D ps_s0;\n" +
				"varying vec4 vFrontColor;\n" +
				"varying vec4 vTexCoord0;\n\n" +
				"void main()\n{\n" +
				"\tgl_FragColor = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;\n" +
				"}\n";
		}

		/// <summary>
		/// Fills with the colour parameter at register.
		/// </summary>
		static string ColourPixelShader(int registers, int register)
		{
			return "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n\n" +
				"uniform vec4 uniforms_vec4[" + registers + "];\n\n" +
				"void main()\n{\n" +
				"\tgl_FragColor = uniforms_vec4[" + register + "];\n" +
				"}\n";
		}

		/// <summary>
		/// Position times the matrix at register (stored transposed, one column per register),
		/// then MonoGame's posFixup for render target flips and the half-pixel offset.
		/// </summary>
		static string VertexShader(int registers, int register)
		{
			return "#ifdef GL_ES\nprecision highp float;\nprecision mediump int;\n#endif\n\n" +
				"uniform vec4 uniforms_vec4[" + registers + "];\n" +
				"uniform vec4 posFixup;\n" +
				"attribute vec4 vs_v0;\n\n" +
				"void main()\n{\n" +
				"\tgl_Position.x = dot(vs_v0, uniforms_vec4[" + register + "]);\n" +
				"\tgl_Position.y = dot(vs_v0, uniforms_vec4[" + (register + 1) + "]);\n" +
				"\tgl_Position.z = dot(vs_v0, uniforms_vec4[" + (register + 2) + "]);\n" +
				"\tgl_Position.w = dot(vs_v0, uniforms_vec4[" + (register + 3) + "]);\n" +
				"\tgl_Position.y = gl_Position.y * posFixup.y;\n" +
				"\tgl_Position.xy += posFixup.zw * gl_Position.ww;\n" +
				"\tgl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n" +
				"}\n";
		}

		static int Hash(byte[] data)
		{
			uint h = 2166136261;
			foreach (byte b in data)
			{
				h = (h ^ b) * 16777619;
			}
			return (int)h;
		}
	}
}
