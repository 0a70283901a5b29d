/*
 * Tracks a set of alternative goal conditions that appear as one line of on-screen text, where
 * meeting any one of them counts. Add hooks each condition's OnUpdate, so the joined text and its
 * measured size are rebuilt whenever a condition changes. Update runs a small status machine.
 * While in progress it updates every condition and settles on Satisfied or Failed. It then keeps
 * the result on screen in green or red for about three seconds before marking itself for deletion
 * and raising OnSatisfied or OnFailed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;

namespace ThirtySevenDaysToDie.GamePlay
{
    public class ConditionNode
    {
        /// <summary>
        /// Both events pass the node itself, so one handler can serve many nodes and tell them
        /// apart.
        /// </summary>
        public delegate void UpdateHandler(ConditionNode me);
        public event UpdateHandler OnSatisfied;
        public event UpdateHandler OnFailed;

        List<Condition> conditions_;
        
        /// <summary>
        /// Milliseconds a finished node stays visible; ctr_ counts up toward it in both the
        /// Satisfied and Failed states.
        /// </summary>
        private const int DISAPPEARTIMER = 3000;
        
        int ctr_;
        int order_;

        ConditionStatus status_;
        string message_;
        string name_;
        /// <summary>
        /// Text drawn on screen; messageSize_ caches its measured size so Draw can center it
        /// without measuring every frame.
        /// </summary>
        string fullMessage_;
        Vector2 messageSize_;
        Color color_;

        public ConditionNode(string name, int order)
        {
            conditions_ = new List<Condition>();
            color_ = Color.White;
            name_ = name;
            order_ = order;
        }
        public void Add(Condition condition)
        {
            // Subscribing before adding keeps the text in step with later changes to this
            // condition, and the direct call below makes the new text and size ready before the
            // next Draw.
            condition.OnUpdate += condition_OnUpdate;
            conditions_.Add(condition);
            condition_OnUpdate();
        }
        private void condition_OnUpdate()
        {
            fullMessage_ = "";
            // Conditions A, B and C give "A or B or C"; the separator is skipped after the last
            // entry, and an empty list gives an empty string.
            for (int i = 0; i < conditions_.Count; i++)
            {
                fullMessage_ += conditions_[i].GetText();
                if (i < (conditions_.Count - 1)) fullMessage_ += " or ";
            }
            messageSize_ = FontsResource.DialogFont.MeasureString(fullMessage_);
        }
        public void Reset()
        {
            // Only the list is emptied; status_, ctr_, the messages and handlers attached to the
            // removed conditions keep their values.
            conditions_.Clear();
        }
        public bool Satisfy()
        {
            foreach (Condition condition in conditions_)
            {
                // Stops at the first condition that returns true, so later conditions are not
                // asked; an empty list gives false.
                if (condition.Satisfy()) return true;
            }
            return false;
        }
        public void Update(GameTime time)
        {
            // An empty node does nothing, so it neither fails nor starts a countdown.
            if (conditions_.Count == 0) return;
            // Any Satisfied or InProgress condition clears this, so it stays true only when every
            // condition has Failed.
            bool atLeastOneFailed = true;
            switch(status_)
            {
                case ConditionStatus.InProgress:
                    color_ = Color.White;
                    // Every condition is updated each frame even after one is found Satisfied, so
                    // message_ ends up holding the Message of the last Satisfied or Failed
                    // condition visited.
                    foreach (Condition condition in conditions_)
                    {
                        condition.Update(time);
                        if (condition.Status == ConditionStatus.Satisfied)
                        {
                            status_ = ConditionStatus.Satisfied;
                            message_ = condition.Message;
                            condition_OnUpdate();
                            atLeastOneFailed = false;
                        }
                        else if (condition.Status == ConditionStatus.InProgress)
                        {
                            atLeastOneFailed = false; //do not fail if any condition is inprogress
                        }
                        else if (condition.Status == ConditionStatus.Failed)
                        {
                            message_ = condition.Message;
                            condition_OnUpdate();
                        }
                        
                    }
                    if (atLeastOneFailed)
                    {
                        // Failure is recorded on this frame, and the red countdown begins on the
                        // next Update.
                        status_ = ConditionStatus.Failed;
                        return;
                    }
                    break;
                case ConditionStatus.Satisfied:
                    color_ = Color.Green;
                    if (ctr_ < DISAPPEARTIMER)
                    {
                        // ctr_ adds each frame's elapsed milliseconds. At a steady 16 ms per frame
                        // it reaches 3008 on the 188th call, and the 189th call takes the else
                        // branch.
                        ctr_ += time.ElapsedGameTime.Milliseconds;
                        return;
                    }
                    else
                    {
                        ctr_ = 0;
                        status_ = ConditionStatus.MarkedForDeletion;
                        // The event is invoked directly, so a handler must be attached before the
                        // countdown ends; ctr_ is zeroed before it fires.
                        OnSatisfied(this);
                        return;
                    }                    
                case ConditionStatus.Failed:
                    color_ = Color.Red;
                    if (ctr_ < DISAPPEARTIMER)
                    {
                        ctr_ += time.ElapsedGameTime.Milliseconds;
                        return;
                    }
                    else
                    {
                        // Same countdown as the Satisfied case; OnFailed likewise needs a handler
                        // attached.
                        ctr_ = 0;
                        status_ = ConditionStatus.MarkedForDeletion;
                        OnFailed(this);
                        break;
                    }     
            }
        }
        public void Draw(SpriteBatch batch, int order)
        {
            // The row comes from the order argument, not order_. y = SAFEAREA.Y + order * 30 + 10,
            // so order 2 sits 70 pixels below the safe-area top. x centers the cached width on
            // ScreenCenter.
            batch.DrawString(FontsResource.DialogFont, fullMessage_,
               new Vector2(GlobalData.ScreenCenter.X - messageSize_.X / 2f, UIData.SAFEAREA.Y + (order * 30) + 10f), color_);
        }

        public string Message { get { return message_; } }
        public string Name { get { return name_; } }
        public int Order { get { return order_; } }
        /// <summary>
        /// Returns the live list, so items added through it bypass Add and leave the text and size
        /// as they were.
        /// </summary>
        public List<Condition> Conditions { get { return conditions_; } }
        
    }
}
