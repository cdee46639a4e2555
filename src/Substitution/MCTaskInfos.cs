/*
 * Maps each member key to its TaskInfos; the copy constructor gives each entry a new TaskInfos
 * built from the other's value.
 */
using torneTec.Common.BasicVarDesc;
using System.Collections.Generic;
namespace torneTec.PlatformAdapterObjects.Substitution
{
    public class MCTaskInfos : System.Collections.Generic.Dictionary<string, TaskInfos>
    {
        public MCTaskInfos() {}
        public MCTaskInfos(MCTaskInfos other)
        {
            foreach (KeyValuePair<string, TaskInfos> r in other)
            {
                this.Add(r.Key, new TaskInfos(r.Value));
            }
        }
    }
}
