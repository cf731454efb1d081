/*
 * Owns the game's countdown timers. A named pool holds the game timer under a fixed key plus any
 * item timers keyed by item name, and a separate list holds ten-second combo timers, one per
 * block. StartGameTimer must run before any game-timer accessor, because those index the pool by
 * key and throw on a missing entry. StartGameTimer also discards leftover item timers.
 * ConsumeTimers advances every timer, so nothing counts down unless the caller invokes it each
 * frame.
 */
using Controller;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FastMode
{
    public class TimerController : MonoBehaviour
    {
        public float ITEM_TIME_MAX_TIME;
        public float ITEM_TIME_MIN_TIME;

        private const string COMBO_TIMER = "comboTimer";
        private const string GAME_TIMER = "gameTimer";

        private const float COMBO_TIME = 10f;

        private Dictionary<string, Timer> timerPool;

        private List<Timer> blockTimers;

        public ErrorController errorController;

        void Start()
        {
            timerPool = new Dictionary<string, Timer>();
            blockTimers = new List<Timer>();
        }

        void Update()
        {

        }

        public void StartGameTimer(float timerValue)
        {
            try
            {
                if (timerPool == null)
                {
                    timerPool = new Dictionary<string, Timer>();
                }
                // Clearing drops the old game timer and any item timers from a previous run. This
                // is also what keeps the Add below from hitting a duplicate key.
                if (timerPool.Count > 0)
                {
                    timerPool.Clear();
                }
                Timer timer = new Timer(timerValue);
                timerPool.Add(TimerController.GAME_TIMER, timer);

                if (blockTimers == null)
                {
                    blockTimers = new List<Timer>();
                }
            }
            catch (System.Exception ex)
            {
                // Failures are reported through ErrorController under a tag rather than thrown.
                this.errorController.SubmitError("TM38:" + ex.Message, false);
            }
        }

        public float GetGameTimerLeft()
        {
            // The result is rounded to two decimals, so 12.3456 becomes 12.35.
            return (float)Math.Round(timerPool[TimerController.GAME_TIMER].GetCurrentTime(), 2);
        }

        public bool IsGameTimerFinished()
        {
            return timerPool[TimerController.GAME_TIMER].IsFinished();
        }

        public bool IsGameTimerRunningOut(int runningOutTime)
        {
            // Compares the unrounded remaining time with a whole-second threshold. With
            // runningOutTime 5, 4.9 seconds left counts as running out.
            return timerPool[TimerController.GAME_TIMER].GetCurrentTime() < runningOutTime;
        }

        public void AddTimeToGameTimer(float extraTime)
        {
            timerPool[TimerController.GAME_TIMER].AddExtraTime(extraTime);
        }

        public void AddBlockTimer()
        {
            // Each new block gets its own timer starting at COMBO_TIME. The time it has used since
            // then shows how long ago that block was added.
            Timer timer = new Timer(COMBO_TIME);

            blockTimers.Add(timer);
        }

        public bool CheckLastBlocksTime(int lastBlocks, float time)
        {
            // The elapsed time of the timer lastBlocks places from the end is COMBO_TIME minus its
            // remaining time. Example: with five timers and lastBlocks 3, index 2 is checked; if
            // it has 7.5 left, 2.5 has elapsed, so time 3 returns true. The result is false unless
            // there are more timers than lastBlocks and lastBlocks is positive.
            return (blockTimers.Count > lastBlocks && lastBlocks > 0 && (COMBO_TIME - blockTimers[blockTimers.Count - lastBlocks].GetCurrentTime()) < time);
        }

        public void RemoveComboTimers()
        {
            blockTimers.Clear();
        }

        public void StartItemTimer(string itemName)
        {
            // The duration is random between the two inspector limits. Assigning by key replaces,
            // and so restarts, any running timer for the same item.
            Timer timer = new Timer(UnityEngine.Random.Range(this.ITEM_TIME_MIN_TIME, this.ITEM_TIME_MAX_TIME));

            timerPool[itemName] = timer;
        }

        public float GetItemTimer(string itemName)
        {
            // An item that has never been started reports 0 instead of throwing.
            if (timerPool.ContainsKey(itemName))
                return timerPool[itemName].GetCurrentTime();
            else
                return 0f;
        }

        public void ConsumeTimers()
        {
            try
            {
                foreach (KeyValuePair<string, Timer> entry in timerPool)
                {
                    entry.Value.ConsumeTime();
                }

                // Block timers stop being consumed once they reach zero, while pool timers keep
                // going negative.
                for (int i = 0; i < blockTimers.Count; i++)
                {
                    if (blockTimers[i].GetCurrentTime() > 0)
                        blockTimers[i].ConsumeTime();
                }
            }
            catch (System.Exception ex)
            {
                this.errorController.SubmitError("TM137:" + ex.Message, false);
            }
        }
    }
}
