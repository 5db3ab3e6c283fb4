// Stands in for Unity's Animator and AnimatorStateInfo. There is no animator controller asset: the
// state follows the integer parameter that the scripts set, named by its value ("actionType" 18
// plays the state "18"; before any is set the state is "0"). Every state lasts 1 second, so
// normalizedTime is the seconds the state has played, times speed; it stops while the Animator is
// disabled, and the state starts over when the Animator becomes enabled and active again.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The length of every state, in seconds.</summary>
        private const float StateLength = 1f;

        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private string stateName = "0";
        private float playedTime;
        private float playedSince;
        private bool running;
        private float playSpeed = 1f;

        public float speed
        {
            get { return playSpeed; }
            set
            {
                Fold();
                playSpeed = value;
            }
        }

        /// <summary>A new value starts the state it names; setting the same value again keeps the
        /// state playing, as a transition to the current state does not happen.</summary>
        public void SetInteger(string name, int value)
        {
            int old;
            if (integers.TryGetValue(name, out old) && old == value)
                return;
            integers[name] = value;
            stateName = value.ToString();
            StartState();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Fold();
            return new AnimatorStateInfo(stateName, playedTime / StateLength);
        }

        private void StartState()
        {
            playedTime = 0f;
            playedSince = Time.time;
        }

        /// <summary>Adds the time played since the last fold at the current speed.</summary>
        private void Fold()
        {
            if (running)
                playedTime += (Time.time - playedSince) * playSpeed;
            playedSince = Time.time;
        }

        internal override void RunAwakeAndEnable()
        {
            if (running || destroyed || gameObject.isAsset || !isActiveAndEnabled)
                return;
            running = true;
            StartState();
        }

        internal override void RunDisable()
        {
            if (!running)
                return;
            Fold();
            running = false;
        }

        /// <summary>An instantiated Animator starts fresh: the parameters and the playing state
        /// are run-time values, not part of the copied object.</summary>
        internal override void CopyFieldsFrom(Component source, Dictionary<object, object> map)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
        }

        /// <summary>Times the state has played through: 1 at its end, more while it stays.</summary>
        public float normalizedTime { get; }

        /// <summary>The state's name, alone or after its layer's name ("Base Layer.18").</summary>
        public bool IsName(string name)
        {
            return name == this.name || name == "Base Layer." + this.name;
        }
    }
}
