// Stand-in for the game engine's Animator (UnityEngine): parameters and a current state name, with state behaviours told of each state entered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, float> parameters = new Dictionary<string, float>();
        private string state = "";
        private List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        // For the host: a behaviour that hears of every state this animator enters.
        public void AddBehaviour(StateMachineBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            float value;
            return parameters.TryGetValue(name, out value) ? (int)value : 0;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = 1f;
        }

        public void Play(string stateName)
        {
            // The state and the OnStateEnter calls change at once here; Unity applies Play on the
            // animator's next update.
            state = stateName;
            AnimatorStateInfo info = new AnimatorStateInfo(stateName);
            foreach (StateMachineBehaviour behaviour in behaviours.ToArray())
            {
                behaviour.OnStateEnter(this, info, 0);
            }
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            // The transition duration is ignored and the state jumps at once, where Unity blends
            // over that time.
            Play(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name)
        {
            this.name = name;
        }

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
