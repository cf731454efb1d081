/*
 * Counts down from a starting value using frame time, and keeps added bonus time separate from the
 * consumed base time. The remaining time reported is the sum of both parts. AddExtraTime caps that
 * sum at the starting value by folding it back into the base. The countdown only advances when
 * ConsumeTime is called each frame.
 */
using UnityEngine;
using Controller;

namespace FastMode
{
    public class Timer
    {
        private float startingTime;
        public float timerValue;

        private float currentTime;
        private float extraTime;

        private bool timeIsChangeing;

        public Timer(float timerValue)
        {
            this.startingTime = Time.time;
            this.timerValue = timerValue;

            this.currentTime = timerValue;
            this.extraTime = 0;

            this.timeIsChangeing = false;
        }

        public float GetCurrentTime()
        {
            return currentTime + extraTime;
        }

        public bool IsFinished()
        {
            return (currentTime + extraTime) <= 0;
        }

        public void AddExtraTime(float et)
        {
            extraTime += et;
            // Example: timerValue 60, currentTime 50 and extraTime 0. Adding 15 gives 65, which is
            // at least 60, so the timer resets to exactly 60 with no extra time.
            if ((currentTime + extraTime) >= timerValue && !timeIsChangeing)
            {
                this.timeIsChangeing = true;
                currentTime = timerValue;
                extraTime = 0;
                this.timeIsChangeing = false;
            }
        }

        public void ConsumeTime()
        {
            if (!timeIsChangeing)
                currentTime -= 1f * Time.deltaTime;
        }
    }
}
