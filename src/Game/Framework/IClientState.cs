/*
 * Base class for client states. It has empty virtual lifecycle hooks that the state machine calls
 * and a levelChanged flag that Init sets and Translate reads from parameters.
 */
namespace Game.Framework
{
    public class IClientState
    {
        protected bool levelChanged;
        protected bool showCommunication;

        public virtual void Init()
        {
            levelChanged = true;
        }

        public virtual void UnInit() 
        {
		
		}

		public virtual void Translate(HashParameters parameters)
		{
			// A missing "levelChanged" entry resets the flag to false.
			levelChanged = parameters.Get<bool>("levelChanged", false);
		}

		public virtual void StateEnter() 
		{
		}
		
        public virtual void StateUpdate() 
		{
		
		}
		
        public virtual void StateLeave() 
		{
            
		}

		public virtual void StateOverlap() 
		{
			
		}
		
        public virtual void StateResume() 
		{
			
		}
    }
}
