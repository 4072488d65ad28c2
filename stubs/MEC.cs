// Stand-in for More Effective Coroutines (MEC): coroutines that yield the time to resume at and
// advance with the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MEC
{
    public static class Timing
    {
        static readonly List<Routine> routines = new List<Routine>();
        static float localTime;

        /// <summary>
        /// Runs the coroutine to its first yield at once.
        /// </summary>
        public static void RunCoroutine(IEnumerator<float> coroutine)
        {
            var routine = new Routine { coroutine = coroutine };
            routine.Step();
        }

        /// <summary>
        /// The time to resume at.
        /// </summary>
        public static float WaitForSeconds(float waitTime) => localTime + waitTime;

        internal static void Update()
        {
            localTime += Time.deltaTime;
            foreach (Routine routine in routines.ToArray().Where(r => r.frame < Engine.frameCount && r.coroutine.Current <= localTime))
            {
                routine.Step();
            }
        }

        internal static void Clear() => routines.Clear();

        class Routine
        {
            internal IEnumerator<float> coroutine;
            internal int frame;

            internal void Step()
            {
                routines.Remove(this);
                try
                {
                    if (!coroutine.MoveNext())
                        return;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    return;
                }
                frame = Engine.frameCount;
                routines.Add(this);
            }
        }
    }
}
