// Stand-in for Unity's animation components, written from the project's own calls (not Unity's source).
// Nothing moves: they keep what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        HashSet<string> triggers = new HashSet<string>();

        // A trigger stays set, as nothing here consumes it; GetBool reads it (host side).
        public void SetTrigger(string name) { triggers.Add(name); }
        public bool GetBool(string name) { return triggers.Contains(name); }
    }

    public class Animation : Behaviour
    {
        public bool Play()
        {
            return true;
        }
    }
}
