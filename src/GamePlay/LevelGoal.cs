/*
 * Tracks a level's goals as numbered stages (orders), each holding named condition nodes. New
 * nodes are queued in toAdd_ and satisfied node names in toDelete_, and Update applies both queues
 * before it ticks the nodes. When a stage empties or all its remaining nodes report satisfied, the
 * stage is removed and the next integer order becomes current. When no stages remain, OnWin is
 * raised. currentOrder_ starts at 0, so stages are expected to be numbered 0, 1, 2 and so on
 * without gaps.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Enemies;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.GamePlay
{
    public class LevelGoal
    {
        public delegate void UpdateHandler(string message);
        public event UpdateHandler OnWin;
        public event UpdateHandler OnLose;
        public event UpdateHandler OnUpdate;

        /// <summary>
        /// Keyed first by order and then by node name; only the currentOrder_ entry is updated and
        /// drawn.
        /// </summary>
        private Dictionary<int, Dictionary<string, ConditionNode>> conditions_ = new Dictionary<int, Dictionary<string, ConditionNode>>();
        private List<string> toDelete_ = new List<String>();
        private List<ConditionNode> toAdd_ = new List<ConditionNode>();

        private string message_;
        private int currentOrder_;

        public void AddCondition(Condition condition, int order)
        {
            if (conditions_.ContainsKey(order))
            {
                if (conditions_[order].ContainsKey(condition.Name))
                {
                    // An existing node gets the condition at once; new nodes wait in toAdd_ until
                    // the next Update.
                    conditions_[order][condition.Name].Add(condition);
                }
                else
                {
                    ConditionNode cNode = new ConditionNode(condition.Name, order);
                    cNode.OnSatisfied += new ConditionNode.UpdateHandler(cNode_OnSatisfied);
                    cNode.OnFailed += new ConditionNode.UpdateHandler(cNode_OnFailed);
                    cNode.Add(condition);
                    // Queued nodes are already subscribed; Update removes those handlers again if
                    // a node with the same name was added first.
                    toAdd_.Add(cNode);
                }
            }
            else
            {
                // The order's dictionary is created right away so that Update can index
                // conditions_[Order] when it drains toAdd_.
                conditions_.Add(order, new Dictionary<string, ConditionNode>());

                ConditionNode cNode = new ConditionNode(condition.Name, order);
                cNode.OnSatisfied += new ConditionNode.UpdateHandler(cNode_OnSatisfied);
                cNode.OnFailed += new ConditionNode.UpdateHandler(cNode_OnFailed);
                cNode.Add(condition);
                toAdd_.Add(cNode);
            }
        }

        void cNode_OnFailed(ConditionNode cNode)
        {
            // A failed node ends the level through OnLose with that node's message.
            OnLose(cNode.Message);
        }

        void cNode_OnSatisfied(ConditionNode cNode)
        {
            // The message is kept so that OnWin can report the last satisfied node's message.
            message_ = cNode.Message;
            OnUpdate(cNode.Message);
            // The name is queued rather than removed here, which keeps the node dictionary
            // unchanged while it is being enumerated in Update.
            toDelete_.Add(cNode.Name);
        }

        public string Message
        {
            get { return message_; }
            set { message_ = value; }
        }

        public void Reset()
        {
            conditions_.Clear();
            toDelete_.Clear();
        }

        private bool Satisfied()
        {
            // Stops at the first node whose Satisfy() returns false.
            foreach (var cNode in conditions_[currentOrder_].Values)
            {
                if(!cNode.Satisfy())
                    return false;
            }

            return true;
        }

        private void UpdateCurrentOrder()
        {
            int newKills = 0;
            // Kills made before this order began are added to its targets, so the new goals count
            // only the kills made from now on.
            currentOrder_++;

            // Indexes conditions_ directly, so the incremented order must exist as a key.
            foreach (var cNode in conditions_[currentOrder_].Values)
            {
                foreach (var condition in cNode.Conditions)
                {
                    switch (condition.ConditionType)
                    {
                        case ConditionType.KillCountSatisfied:
                            // For example, a Counter of 10 with 25 kills already made becomes 35.
                            condition.Counter += GameData.LEVEL.LevelData.KILLS;
                            break;
                        case ConditionType.KillTypeSatisfied:
                            // Each recognized argument selects the matching kill tally from the
                            // level data.
                            switch (condition.Argument)
                            {
                                case "Eyes":
                                    newKills = GameData.LEVEL.LevelData.KILLS_EYES;
                                    break;
                                case "Brains":
                                    newKills = GameData.LEVEL.LevelData.KILLS_BRAINS;
                                    break;
                                case "Elites":
                                    newKills = GameData.LEVEL.LevelData.KILLS_ELITES;
                                    break;
                                case "UFOs":
                                    newKills = GameData.LEVEL.LevelData.KILLS_UFOS;
                                    break;
                                case "Balls":
                                    newKills = GameData.LEVEL.LevelData.KILLS_BALLS;
                                    break;
                                case "Pinchers":
                                    newKills = GameData.LEVEL.LevelData.KILLS_PINCHERS;
                                    break;
                                case "Blades":
                                    newKills = GameData.LEVEL.LevelData.KILLS_BLADES;
                                    break;
                                case "Snakes":
                                    newKills = GameData.LEVEL.LevelData.KILLS_SNAKES;
                                    break;
                            }
                            condition.Counter += newKills;
                            break;
                        case ConditionType.TimerSatisfied:
                            break;
                        case ConditionType.TimerFailed:
                            break;
                    }
                }
            }
        }

        public void Update(GameTime time)
        {
            while (toAdd_.Count > 0)
            {
                // A queued node becomes the stored node only if its name is still free in its
                // order. Otherwise only its first condition is merged into the stored node, and
                // the queued node is dropped with its handlers detached.
                if (!conditions_[toAdd_[0].Order].ContainsKey(toAdd_[0].Name))
                {
                    conditions_[toAdd_[0].Order].Add(toAdd_[0].Name, toAdd_[0]);
                }
                else
                {
                    conditions_[toAdd_[0].Order][toAdd_[0].Name].Add(toAdd_[0].Conditions[0]);
                    toAdd_[0].OnSatisfied -= cNode_OnSatisfied;
                    toAdd_[0].OnFailed -= cNode_OnFailed;
                }

                toAdd_.RemoveAt(0);
            }

            while (toDelete_.Count > 0)
            {
                conditions_[currentOrder_].Remove(toDelete_[0]);
                toDelete_.RemoveAt(0);

                // The order is dropped once it is empty or the remaining nodes already report
                // satisfied; otherwise it stays and currentOrder_ is kept.
                if (conditions_[currentOrder_].Count == 0 || Satisfied())
                {
                    conditions_.Remove(currentOrder_);
                    // Pending deletions for the finished order are discarded, because their names
                    // belong to the order just removed.
                    toDelete_.Clear();

                    if (conditions_.Count == 0)
                    {
                        // No orders remain, so the level is won with the last satisfied message.
                        OnWin(message_);
                    }
                    else
                    {
                        UpdateCurrentOrder();
                    }
                }
            }

            // After a win conditions_ is empty, and this guard skips indexing a missing
            // currentOrder_.
            if (conditions_.Count > 0)
            {
                foreach (var cNode in conditions_[currentOrder_].Values)
                {
                    cNode.Update(time);
                }
            }
        }

        public void Draw(SpriteBatch batch)
        {
            if (conditions_.Count > 0)
            {
                int i = 0;
                foreach (var cNode in conditions_[currentOrder_].Values)
                {
                    // Each node receives its zero-based position in enumeration order as the
                    // second argument.
                    cNode.Draw(batch, i);
                    i++;
                }
            }
        }
    }
}
