/*
 * Tracks one level objective. Update, called each frame, advances a countdown or reads kill,
 * rescue and enemy counts from the level data, and moves the status from InProgress to Satisfied
 * or Failed; after that it does nothing more. Counter holds the target, the threshold or the
 * remaining milliseconds, depending on the type. When the shown value may have changed, Update
 * raises OnUpdate. GetText then builds the display string by putting that value in place of "$ctr"
 * in the condition message, or in a default text.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie.GamePlay
{
	public class Condition
	{
		public delegate void UpdateHandler();
        /// <summary>
        /// Delay in milliseconds before the enemy-count types start checking; it counts down and is
        /// never reset.
        /// </summary>
        private int tmr_ = 100;
        private int ctr_;
		/// <summary>
		/// Milliseconds collected toward the next once-per-second OnUpdate of the timer types.
		/// </summary>
		private int ctr2_;
        private ConditionStatus status_;
        private ConditionType type_;
		private String arg_;
		private String name_;
		private String message_;
		private String conditionMessage_;
        private String finalMsg_;
		/// <summary>
		/// Last count read from the level data, kept so Update can tell whether the count changed
		/// and GetText can show what is left.
		/// </summary>
		private int itemCount_;
		private int order_;

		public event UpdateHandler OnUpdate;
        

        public Condition(ConditionType type, String name, int order)
		{
            name_ = name;
            type_ = type;
            order_ = order;
            status_ = ConditionStatus.InProgress;
        }

		/// <summary>
		/// Returns true only for TimerFailed and EnemiesAliveFailed, the two types whose Update
		/// moves the status to Failed instead of Satisfied.
		/// </summary>
		public bool Satisfy()
		{
            switch (type_)
            {
                case ConditionType.TimerFailed: return true;
                case ConditionType.EnemiesAliveFailed: return true;
                default: return false;
            }
        }

        public void Update(GameTime time)
        {
            // A settled condition is frozen; setting Status back to InProgress resumes it.
            if (status_ != ConditionStatus.InProgress)
                return;


            int qty;
            switch (type_)
            {
                case ConditionType.TimerSatisfied:
                    // ctr_ holds the remaining milliseconds. With a 3000 ms timer and 16 ms
                    // frames, ctr2_ passes 1000 after 63 frames, is reset to zero and the event
                    // fires, so the display ticks about once a second until ctr_ reaches zero or
                    // below. A Counter left at 0 settles on the first call.
                    if (ctr_ > 0)
                    {
						// Milliseconds is only the millisecond part of the elapsed TimeSpan, so a
						// frame longer than a second adds less than its full length.
						ctr_ -= time.ElapsedGameTime.Milliseconds;
						ctr2_ += time.ElapsedGameTime.Milliseconds;
						if (ctr2_ >= 1000)
						{
							ctr2_ = 0;
							if (String.IsNullOrEmpty(conditionMessage_))
								OnUpdate();
							else if (conditionMessage_.Contains("$ctr"))
								OnUpdate();
						}
                    }
                    else
                        status_ = ConditionStatus.Satisfied;
                    break;

                case ConditionType.TimerFailed:
                    if (ctr_ > 0)
                    {
						ctr_ -= time.ElapsedGameTime.Milliseconds;
						ctr2_ += time.ElapsedGameTime.Milliseconds;
						if (ctr2_ >= 1000)
						{
							ctr2_ = 0;
							if (conditionMessage_ == null)
								OnUpdate();
							else if (conditionMessage_.Contains("$ctr"))
								OnUpdate();
						}
                    }
                    else
                        status_ = ConditionStatus.Failed;
                    break;

                case ConditionType.KillCountSatisfied:
                    qty = itemCount_;
                    // KILLS is read as a level total, not counted from when this condition began.
                    // With Counter 10, the condition is satisfied on the first update that reads
                    // 10 or more.
                    itemCount_ = GameData.LEVEL.LevelData.KILLS;
                    if (itemCount_ != qty)
                        if (conditionMessage_ == null)
                            OnUpdate();
                        else if (conditionMessage_.Contains("$ctr"))
                            OnUpdate();
                    if (itemCount_ >= ctr_)
                        status_ = ConditionStatus.Satisfied;
                    break;

                case ConditionType.KillTypeSatisfied:
                    qty = itemCount_;
                    // Argument is matched by substring in this order, so the first name it
                    // contains picks the counter; if it contains none, itemCount_ keeps its
                    // previous value. Argument must be set, since Contains is called on it.
                    if (arg_.Contains("Eyes"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_EYES;
                    else if (arg_.Contains("Brains"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_BRAINS;
                    else if (arg_.Contains("Elites"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_ELITES;
                    else if (arg_.Contains("Blades"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_BLADES;
                    else if (arg_.Contains("Balls"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_BALLS;
                    else if (arg_.Contains("Snakes"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_SNAKES;
                    else if (arg_.Contains("Pinchers"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_PINCHERS;
                    else if (arg_.Contains("UFOs"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_UFOS;
                    else if (arg_.Contains("TBs"))
                        itemCount_ = GameData.LEVEL.LevelData.KILLS_TBS;

                    if (itemCount_ != qty)
                        if (conditionMessage_ == null)
                            OnUpdate();
                        else if (conditionMessage_.Contains("$ctr"))
                            OnUpdate();
                    if (itemCount_ >= ctr_)
                        status_ = ConditionStatus.Satisfied;
                    break;

                case ConditionType.KillNamedSatisfied:
                    // Satisfied as soon as Argument is found in the level's KILLNAMES; there is no
                    // count and no event.
                    if (GameData.LEVEL.LevelData.KILLNAMES.Contains(arg_))
                        status_ = ConditionStatus.Satisfied;
                    break;

                case ConditionType.EnemiesAliveSatisfied:
                    // After the 100 ms start delay, every frame raises OnUpdate and compares the
                    // on-screen enemy count. With Counter 5, five or fewer enemies satisfy it.
                    if (tmr_ > 0)
                        tmr_ -= time.ElapsedGameTime.Milliseconds;
                    else
                    {
                        if (conditionMessage_ == null)
                            OnUpdate();
                        else if (conditionMessage_.Contains("$ctr"))
                            OnUpdate();
                        if (GameData.LEVEL.LevelData.EnemyCount() <= ctr_)
                            status_ = ConditionStatus.Satisfied;
                    }
                    break;

                case ConditionType.EnemiesAliveFailed:
                    // Same start delay. With Counter 5 the condition fails when four enemies
                    // remain, while five keeps it in progress.
                    if (tmr_ > 0)
                        tmr_ -= time.ElapsedGameTime.Milliseconds;
                    else
                    {
                        if (conditionMessage_ == null)
                            OnUpdate();
                        else if (conditionMessage_.Contains("$ctr"))
                            OnUpdate();
                        // Sets Failed once fewer enemies than the counter remain on screen.
                        if (GameData.LEVEL.LevelData.EnemyCount() < ctr_)
                            status_ = ConditionStatus.Failed;
                    }
                    break;

                case ConditionType.RescueSatisfied:
                    qty = itemCount_;
                    // Works like the kill count but reads the level's RESCUES total.
                    itemCount_ = GameData.LEVEL.LevelData.RESCUES;
                    if (itemCount_ != qty)
                        if (conditionMessage_ == null)
                            OnUpdate();
                        else if (conditionMessage_.Contains("$ctr"))
                            OnUpdate();
                    if (itemCount_ >= ctr_)
                        status_ = ConditionStatus.Satisfied;
                    break;
            }
        }

        public String GetText()
        {
            // Reset on each call, so a type not handled below returns an empty string.
            finalMsg_ = "";
            switch (type_)
            {
                case ConditionType.TimerSatisfied:
                    if (conditionMessage_ != null)
                        finalMsg_ = conditionMessage_.Replace("$ctr", GlobalFunctions.ConvertTime(ctr_));
                    else
                        finalMsg_ = "Survive: " + GlobalFunctions.ConvertTime(ctr_);
                    break;
                case ConditionType.TimerFailed:
                    if (conditionMessage_ != null)
                        finalMsg_ = conditionMessage_.Replace("$ctr", GlobalFunctions.ConvertTime(ctr_));
                    else
                        finalMsg_ = "Remaining Time: " + GlobalFunctions.ConvertTime(ctr_);
                    break;
                case ConditionType.KillCountSatisfied:
                    if (conditionMessage_ != null)
                        finalMsg_ = conditionMessage_.Replace("$ctr", Math.Max(ctr_ - itemCount_, 0).ToString());
                    else
                        finalMsg_ = "Kills Left: " + Math.Max(ctr_ - itemCount_, 0).ToString();
                    break;
                case ConditionType.KillTypeSatisfied:
                    if (conditionMessage_ != null)
                        finalMsg_ = conditionMessage_.Replace("$ctr", Math.Max(ctr_ - itemCount_, 0).ToString());
                    else
                        finalMsg_ = arg_ + " to Kill: " + Math.Max(ctr_ - itemCount_, 0).ToString();
                    break;
                case ConditionType.KillNamedSatisfied:
                    if (conditionMessage_ != null)
                        finalMsg_ = conditionMessage_.Replace("$ctr", arg_);
                    else
                        finalMsg_ = "Defeat: " + arg_;
                    break;
                case ConditionType.EnemiesAliveSatisfied:
                    // The enemy-count types show the threshold itself, not a remaining amount.
                    if (conditionMessage_ != null)
                        finalMsg_ = conditionMessage_.Replace("$ctr", ctr_.ToString());
                    else
                        finalMsg_ = "Kill while " + ctr_.ToString() + " or less remain on Screen!";
                    break;
                case ConditionType.EnemiesAliveFailed:
                    if (conditionMessage_ != null)
                        finalMsg_ = conditionMessage_.Replace("$ctr", ctr_.ToString());
                    else
                        finalMsg_ = "Make sure at least " + ctr_.ToString() + " remain on Screen!";
                    break;
                
                case ConditionType.RescueSatisfied:
                    if (conditionMessage_ != null)
                        finalMsg_ = conditionMessage_.Replace("$ctr", Math.Max(ctr_ - itemCount_, 0).ToString());
                    else
                        finalMsg_ = "Rescure " + Math.Max(ctr_ - itemCount_, 0).ToString() + " ships!";
                    break;
            }
            return finalMsg_;
        }
              

        /// <summary>
        /// Must be set before the first Update; its meaning depends on the type, as described for
        /// Update.
        /// </summary>
        public int Counter
        {
            get { return ctr_; }
            set { ctr_ = value; }
        }

		public String Name
		{
			get { return name_; }
			set { name_ = value; }
		}

        /// <summary>
        /// Stored only; neither Update nor GetText reads it.
        /// </summary>
        public String Message
        {
            get { return message_; }
            set { message_ = value; }
        }

        /// <summary>
        /// When null, GetText uses a default text and Update raises OnUpdate on every change; a
        /// message without "$ctr" suppresses the event.
        /// </summary>
        public String ConditionMessage
        {
            get { return conditionMessage_; }
            set { conditionMessage_ = value; }
        }

        public ConditionStatus Status
        {
            get { return status_; }
            set { status_ = value; }
        }

        public String Argument
        {
            get { return arg_; }
            set { arg_ = value; }
        }

		/// <summary>
		/// Read-only; set only through the constructor.
		/// </summary>
		public int Order
		{
			get { return order_; }
		}

        public ConditionType ConditionType
        {
            get { return type_; }
        }
	}
}
