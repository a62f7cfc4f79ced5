/*
 * Holds one access rule: an id with read and write flags, parsed from a JSON entry or given
 * directly. Outside code can only read these values.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Network.Models.ACL
{
    public class AccesPolicy
    {
        public AccesPolicy(KeyValuePair<string, JSONObject> rootKv)
        {
            Id = rootKv.Key;
            // Missing "read" or "write" fields default to false.
            Read = rootKv.Value.GetBoolField("read", false);
            Write = rootKv.Value.GetBoolField("write", false);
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
