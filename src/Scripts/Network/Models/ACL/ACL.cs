/*
 * Converts an access control list between JSON and a list of policies, each holding read and write
 * flags for one id. The dictionary constructor builds one policy per top-level entry, and
 * Serialize writes them back in the same shape, keyed by id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Network.Models.ACL
{
    public class ACL
    {
        public ACL(Dictionary<string, JSONObject> dict)
        {
            Policies = new List<AccesPolicy>();
            foreach (var item in dict)
                Policies.Add(new AccesPolicy(item));
        }

        public ACL(List<AccesPolicy> policies)
        {
            Policies = policies;
        }

        public List<AccesPolicy> Policies { get; private set; }

        public JSONObject Serialize()
        {
            // A null list and an empty list both serialize to a new empty JSONObject. ParseUser
            // writes the same value when it has no ACL at all.
            if (Policies != null && Policies.Count > 0)
            {
                JSONObject PolicyJson = new JSONObject();
                foreach (var policy in Policies)
                    PolicyJson.AddField(policy.Id, new JSONObject(new Dictionary<string, JSONObject> { { "read", new JSONObject(policy.Read) }, { "write", new JSONObject(policy.Write) } }));

                return PolicyJson;
            }
            return new JSONObject();
        }
    }

    public class AccesPolicy
    {
        /// <summary>
        /// The entry's key becomes the id, and read and write each default to false when not given.
        /// </summary>
        public AccesPolicy(KeyValuePair<string, JSONObject> rootKv)
        {
            Id = rootKv.Key;
            Read = Tools.WorkWithFiles.MyJsonHelper.GetBoolField(rootKv.Value, "read", false);
            Write = Tools.WorkWithFiles.MyJsonHelper.GetBoolField(rootKv.Value, "write", false);
        }

        public AccesPolicy(string id, bool read, bool write)
        {
            Id = id;
            Read = read;
            Write = write;
        }

        public string Id { get; private set; }
        public bool Read { get; private set; }
        public bool Write { get; private set; }
    }
}
