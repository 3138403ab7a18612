// Stand-in for the Unity engine (not the real engine): Coroutine and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>
    /// Resumes after Update, at the earliest in the frame after its last yield: null waits one frame,
    /// WaitForSeconds scaled game time, a CustomYieldInstruction until keepWaiting is false, a yielded
    /// IEnumerator runs as its own coroutine and is waited for, as is a yielded Coroutine.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        private object wait;
        private double until;
        private int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready => Time.frameCount > frame && (wait switch
        {
            Coroutine c => c.done,
            WaitForSeconds _ => Time.exactTime + 1e-6 >= until,
            CustomYieldInstruction y => !y.keepWaiting,
            _ => true
        });

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            frame = Time.frameCount;
            wait = routine.Current is IEnumerator nested ? owner.StartCoroutine(nested) : routine.Current;
            if (wait is WaitForSeconds w) until = Time.exactTime + w.seconds;
        }
    }
}
