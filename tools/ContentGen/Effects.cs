using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ContentGen
{
	/// <summary>
	/// Pass-through effects in MonoGame's OpenGL effect format (MGFX version 10, profile 0 = GLSL).
	/// Each has one technique with one pass whose GLSL pixel shader draws texture 0 times the
	/// vertex colour, and declares every parameter the code sets, so Parameters["..."] finds it.
	/// </summary>
	public static class Effects
	{
		/// <summary>
		/// Effect name and the parameters the code sets on it, as "name:type" with type float,
		/// float2, float3, float4, float4x4 or texture.
		///
		/// Effects used through SpriteBatch (Begin with the effect, or pass.Apply() after an
		/// immediate Begin) get a pixel shader only, as XNA sprite effects were written: the pass
		/// keeps SpriteBatch's own vertex shader and transform. An effect given a matrix parameter
		/// named in VertexMatrix also gets a vertex shader that transforms positions by it.
		/// </summary>
		static readonly (string Name, string Parameters)[] EffectList = new (string, string)[]
		{
			("HLSL/rays", "pixelSize:float2 Viewport:float2 strength:float center:float2 imageSize:float2 phase:float"),
			("HLSL/textScroll", "Viewport:float2 limits:float2 border:float textColor:float4"),
			("HLSL/LightningDraw", ""),
			("HLSL/LightningGlow", ""),
			("HLSL/lightup", "Position:float2 Intensity:float4 Radius:float Strength:float"),
		};

		/// <summary>
		/// Matrix parameter names that, when an effect declares one, make its pass transform
		/// positions in its own vertex shader (for effects drawn without SpriteBatch).
		/// </summary>
		static readonly string[] VertexMatrix = new string[] { };

		public static void Write(string outDir)
		{
			foreach (var e in EffectList)
			{
				byte[] mgfx = Build(e.Parameters.Split(' ', StringSplitOptions.RemoveEmptyEntries));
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

		static byte[] Build(string[] declarations)
		{
			// "Texture" feeds sampler 0 (the texture SpriteBatch draws), as in SpriteEffect.
			List<Parameter> parameters = new List<Parameter>();
			parameters.Add(new Parameter { Name = "Texture", Class = ClassObject, Type = TypeTexture2D });
			int registers = 0;
			string matrix = null;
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
					case "texture": p.Class = ClassObject; p.Type = TypeTexture2D; p.Rows = 0; p.Columns = 0; break;
					default: throw new ArgumentException("unknown parameter type " + declaration);
				}
				if (p.Type == TypeSingle)
				{
					registers += p.Rows;
				}
				if (p.Class == ClassMatrix && Array.IndexOf(VertexMatrix, p.Name) >= 0)
				{
					matrix = p.Name;
				}
				parameters.Add(p);
			}

			MemoryStream stream = new MemoryStream();
			BinaryWriter w = new BinaryWriter(stream, Encoding.UTF8);

			// One constant buffer holding every numeric parameter, one register (vec4) per row.
			w.Write(1);
			w.Write("ps_uniforms_vec4");
			w.Write((short)(Math.Max(registers, 1) * 16));
			List<int> numeric = new List<int>();
			for (int i = 0; i < parameters.Count; i++)
			{
				if (parameters[i].Type == TypeSingle) { numeric.Add(i); }
			}
			w.Write(numeric.Count);
			foreach (int i in numeric)
			{
				w.Write(i);
				w.Write((ushort)(parameters[i].Register * 16));
			}

			// Shaders: the pixel shader, and a vertex shader when the effect transforms positions.
			w.Write(matrix == null ? 1 : 2);
			WriteShader(w, false, PixelShader(registers), new[] { ("ps_s0", 0) }, new byte[] { 0 }, null);
			if (matrix != null)
			{
				WriteShader(w, true, VertexShader(parameters.Find(p => p.Name == matrix).Register, registers), new (string, int)[0], new byte[] { 0 },
					new[] { ("vs_v0", 0), ("vs_v1", 1), ("vs_v2", 2) });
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
						// A matrix starts as the identity.
						w.Write(p.Class == ClassMatrix && i % 5 == 0 ? 1f : 0f);
					}
				}
			}

			// One technique, one pass: vertex shader (or -1 to keep the current one), pixel
			// shader, no blend, depth or rasterizer state of its own.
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

			// Header: "MGFX", version 10, profile 0 (OpenGL), then a key MonoGame caches the
			// effect by, which must differ between different effects.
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
		/// isVertex, GLSL text, samplers (name, parameter index) on texture/sampler slot 0, 1, ...,
		/// constant buffer indexes, vertex attributes (name, VertexElementUsage).
		/// </summary>
		static void WriteShader(BinaryWriter w, bool isVertex, string glsl, (string Name, int Parameter)[] samplers, byte[] cbuffers, (string Name, int Usage)[] attributes)
		{
			byte[] code = Encoding.ASCII.GetBytes(glsl);
			w.Write(isVertex);
			w.Write(code.Length);
			w.Write(code);
			w.Write((byte)samplers.Length);
			for (int i = 0; i < samplers.Length; i++)
			{
				w.Write((byte)0);
				w.Write((byte)i);
				w.Write((byte)i);
				w.Write(false);
				w.Write(samplers[i].Name);
				w.Write((byte)samplers[i].Parameter);
			}
			w.Write((byte)cbuffers.Length);
			w.Write(cbuffers);
			attributes = attributes ?? new (string, int)[0];
			w.Write((byte)attributes.Length);
			foreach (var a in attributes)
			{
				w.Write(a.Name);
				w.Write((byte)a.Usage);
				w.Write((byte)0);
				w.Write((short)0);
			}
		}

		/// <summary>
		/// The GLSL MonoGame's sprite pixel shader uses: texture 0 times the vertex colour. The
		/// varyings match SpriteBatch's vertex shader.
		/// </summary>
		static string PixelShader(int registers)
		{
			return "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n\n" +
				"uniform vec4 ps_uniforms_vec4[" + Math.Max(registers, 1) + "];\n" +
				"vec4 ps_r0;\n" +
				"uniform sampler2D ps_s0;\n" +
				"varying vec4 vFrontColor;\n#define ps_v0 vFrontColor\n" +
				"varying vec4 vTexCoord0;\n#define ps_t0 vTexCoord0\n" +
				"#define ps_oC0 gl_FragColor\n\n" +
				"void main()\n{\n" +
				"\tps_r0 = texture2D(ps_s0, ps_t0.xy);\n" +
				"\tps_r0 = ps_r0 * ps_v0;\n" +
				"\tps_oC0 = ps_r0;\n" +
				"}\n";
		}

		/// <summary>
		/// Position times the matrix starting at register, colour and texture coordinate passed
		/// on, with MonoGame's posFixup for render target flips and the half-pixel offset.
		/// </summary>
		static string VertexShader(int register, int registers)
		{
			return "#ifdef GL_ES\nprecision highp float;\nprecision mediump int;\n#endif\n\n" +
				"uniform vec4 ps_uniforms_vec4[" + Math.Max(registers, 1) + "];\n" +
				"uniform vec4 posFixup;\n" +
				"attribute vec4 vs_v0;\nattribute vec4 vs_v1;\nattribute vec4 vs_v2;\n" +
				"varying vec4 vFrontColor;\nvarying vec4 vTexCoord0;\n\n" +
				"void main()\n{\n" +
				"\tgl_Position.x = dot(vs_v0, ps_uniforms_vec4[" + register + "]);\n" +
				"\tgl_Position.y = dot(vs_v0, ps_uniforms_vec4[" + (register + 1) + "]);\n" +
				"\tgl_Position.z = dot(vs_v0, ps_uniforms_vec4[" + (register + 2) + "]);\n" +
				"\tgl_Position.w = dot(vs_v0, ps_uniforms_vec4[" + (register + 3) + "]);\n" +
				"\tvFrontColor = vs_v1;\n" +
				"\tvTexCoord0.xy = vs_v2.xy;\n" +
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
