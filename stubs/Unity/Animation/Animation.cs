// Stands in for Unity's legacy Animation component: Play starts the named clip. There are no clips
// here, so a play is only remembered.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }
    }
}
