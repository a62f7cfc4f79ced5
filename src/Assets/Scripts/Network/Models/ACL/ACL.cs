/*
 * Holds a list of access policies, built from a JSON dictionary keyed by policy id or from a ready
 * list. Serialize writes them back as an object that maps each id to its read and write flags.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Network.Models.ACL
{
    public class ACL
    {
        public List<AccesPolicy> Policies { get; private set; }
        public ACL(Dictionary<string, JSONObject> dict)
        {
            Policies = new List<AccesPolicy>();
            foreach (var kv in dict)
            {
                Policies.Add(new AccesPolicy(kv));
            }
        }

        public ACL(List<AccesPolicy> policies)
        {
            // The given list is stored as the same reference, not copied, so later changes to it
            // show up in Policies.
            Policies = policies;
        }

        public JSONObject Serialize()
        {
            // A null or empty list serializes to an empty JSONObject.
            if (Policies != null && Policies.Count > 0)
            {
                var json = new JSONObject();
                foreach (var p in Policies)
                {
                    json.AddField(p.Id, new JSONObject(new Dictionary<string, JSONObject>
                    {
                        {"read", new JSONObject(p.Read)},
                        {"write", new JSONObject(p.Write)}
                    }));
                }
                return json;
            }
            return new JSONObject();
        }
    }
}
