/*
 * Holds one character's animation clock: UpdateTime turns an absolute time into a progress
 * fraction, which the vertex modifiers read along with the character's order.
 */
using UnityEngine;

namespace BrunoMikoski.TextJuicer
{
    public struct CharacterData
    {
        public float Progress => progress;
        public int Order => order;

        private float startingTime;
        private float totalAnimationTime;
        private int order;
        private float progress;

        public CharacterData(float startTime, float targetAnimationTime, int targetOrder)
        {
            progress = 0;
            startingTime = startTime;
            // Works out to targetAnimationTime.
            totalAnimationTime = startingTime + targetAnimationTime - startTime;
            order = targetOrder;
        }

        public void UpdateTime(float time)
        {
            if (time < startingTime)
                return;
            // Progress is not clamped: with start 1 and duration 2, time 2 gives 0.5 and time 4
            // gives 1.5. Before the start time the last value is kept.
            progress = (time - startingTime) / totalAnimationTime;
        }
    }
}
