// Stand-in for the Firebase Realtime Database Unity SDK (Firebase is not available here): one
// in-memory JSON tree per launch, stored as Firebase stores it (objects as Dictionary<string,
// object>, lists as keys "0", "1", ..., whole numbers as long, other numbers as double, empty
// nodes removed). Queries order children as Firebase does (by key or by a child's value), and
// ValueChanged fires when a handler registers and after each transaction that changes what its
// query sees. Transactions and events run on the calling thread; snapshots are private copies,
// safe to read anywhere.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        private static readonly object s_createLock = new object();
        private static FirebaseDatabase s_default;

        internal readonly object Sync = new object();
        private object m_root;
        private readonly List<Listener> m_listeners = new List<Listener>();

        private sealed class Listener
        {
            public Query Query;
            public EventHandler<ValueChangedEventArgs> Handler;
            public string LastJson;
        }

        private FirebaseDatabase()
        {
        }

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                lock (s_createLock)
                {
                    if (s_default == null)
                    {
                        s_default = new FirebaseDatabase();
                    }
                    return s_default;
                }
            }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(this, DataTree.NormalizePath(path));
        }

        internal static void ResetDefaultInstance()
        {
            lock (s_createLock)
            {
                s_default = null;
            }
        }

        internal DataSnapshot Read(Query query)
        {
            lock (Sync)
            {
                return query.MakeSnapshot(m_root);
            }
        }

        // change receives a private copy of the node at path and returns the node to store there.
        internal void Write(string path, Func<object, object> change)
        {
            List<KeyValuePair<Listener, DataSnapshot>> raised = new List<KeyValuePair<Listener, DataSnapshot>>();
            lock (Sync)
            {
                string[] segments = DataTree.Split(path);
                object next = change(DataTree.Copy(DataTree.Get(m_root, segments)));
                m_root = DataTree.Set(m_root, segments, 0, next);
                foreach (Listener listener in m_listeners)
                {
                    DataSnapshot snapshot = listener.Query.MakeSnapshot(m_root);
                    string json = snapshot.GetRawJsonValue() ?? "null";
                    if (json != listener.LastJson)
                    {
                        listener.LastJson = json;
                        raised.Add(new KeyValuePair<Listener, DataSnapshot>(listener, snapshot));
                    }
                }
            }
            foreach (KeyValuePair<Listener, DataSnapshot> pair in raised)
            {
                Raise(pair.Key.Query, pair.Key.Handler, pair.Value);
            }
        }

        internal void AddListener(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            DataSnapshot snapshot;
            lock (Sync)
            {
                snapshot = query.MakeSnapshot(m_root);
                m_listeners.Add(new Listener { Query = query, Handler = handler, LastJson = snapshot.GetRawJsonValue() ?? "null" });
            }
            Raise(query, handler, snapshot);
        }

        internal void RemoveListener(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            lock (Sync)
            {
                int index = m_listeners.FindIndex(l => l.Query.Spec == query.Spec && l.Handler == handler);
                if (index >= 0)
                {
                    m_listeners.RemoveAt(index);
                }
            }
        }

        private static void Raise(Query query, EventHandler<ValueChangedEventArgs> handler, DataSnapshot snapshot)
        {
            try
            {
                handler(query, new ValueChangedEventArgs(snapshot));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Firebase Database: ValueChanged handler failed: " + e);
            }
        }
    }

    public class Query
    {
        internal readonly FirebaseDatabase Database;
        internal readonly string Path;
        // The child whose value orders the children; null orders them by key.
        private readonly string m_orderPath;

        internal Query(FirebaseDatabase database, string path, string orderPath)
        {
            Database = database;
            Path = path;
            m_orderPath = orderPath;
        }

        internal string Spec
        {
            get { return Path + "|" + m_orderPath; }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                Database.AddListener(this, value);
            }
            remove
            {
                Database.RemoveListener(this, value);
            }
        }

        public Query OrderByChild(string path)
        {
            return new Query(Database, Path, DataTree.NormalizePath(path));
        }

        // Called under the database lock.
        internal DataSnapshot MakeSnapshot(object root)
        {
            object node = DataTree.Copy(DataTree.Get(root, DataTree.Split(Path)));
            Dictionary<string, object> children = node as Dictionary<string, object>;
            if (children == null)
            {
                return new DataSnapshot(node, null);
            }
            List<string> keys = new List<string>(children.Keys);
            keys.Sort((a, b) =>
            {
                int byValue = 0;
                if (m_orderPath != null)
                {
                    string[] orderSegments = DataTree.Split(m_orderPath);
                    byValue = DataTree.CompareValues(DataTree.Get(children[a], orderSegments), DataTree.Get(children[b], orderSegments));
                }
                return byValue != 0 ? byValue : DataTree.CompareKeys(a, b);
            });
            return new DataSnapshot(node, keys);
        }
    }

    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string path)
            : base(database, path, null)
        {
        }

        // The handler runs once, on the calling thread, against the current value, and what it
        // leaves in the MutableData is stored.
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            try
            {
                Database.Write(Path, current =>
                {
                    MutableData data = new MutableData(current);
                    transaction(data);
                    return data.Node;
                });
                // The task is already complete when it is returned, while the SDK's transaction
                // task completes only after the server has accepted the write.
                return Task.FromResult(Database.Read(this));
            }
            catch (Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
        }
    }

    public sealed class DataSnapshot
    {
        private readonly object m_node;
        private readonly List<string> m_order;

        internal DataSnapshot(object node, List<string> order)
        {
            m_node = node;
            m_order = order;
        }

        public object Value
        {
            get { return DataTree.ToClr(m_node); }
        }

        public long ChildrenCount
        {
            get
            {
                Dictionary<string, object> children = m_node as Dictionary<string, object>;
                return children == null ? 0 : children.Count;
            }
        }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                List<DataSnapshot> list = new List<DataSnapshot>();
                Dictionary<string, object> children = m_node as Dictionary<string, object>;
                if (children != null)
                {
                    foreach (string key in m_order ?? DataTree.SortedKeys(children))
                    {
                        list.Add(new DataSnapshot(children[key], null));
                    }
                }
                return list;
            }
        }

        public DataSnapshot Child(string path)
        {
            return new DataSnapshot(DataTree.Get(m_node, DataTree.Split(path)), null);
        }

        public string GetRawJsonValue()
        {
            return m_node == null ? null : DataTree.ToJson(m_node);
        }
    }

    public sealed class MutableData
    {
        internal object Node;

        internal MutableData(object node)
        {
            Node = node;
        }

        public object Value
        {
            get { return DataTree.ToClr(Node); }
            set { Node = DataTree.ToStored(value); }
        }
    }

    public sealed class TransactionResult
    {
        private TransactionResult()
        {
        }

        public static TransactionResult Success(MutableData resultData)
        {
            // resultData is ignored: the stub stores whatever the MutableData handed to the
            // handler holds, while the SDK commits the data passed to Success.
            return new TransactionResult();
        }
    }

    // Never given to a handler: the database here cannot fail.
    public sealed class DatabaseError
    {
        public string Message { get; }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DataSnapshot Snapshot { get; private set; }
        public DatabaseError DatabaseError { get; }
    }

    // The stored tree: null, bool, long, double, string or Dictionary<string, object>.
    internal static class DataTree
    {
        public static string NormalizePath(string path)
        {
            return string.Join("/", Split(path));
        }

        public static string[] Split(string path)
        {
            return path == null ? new string[0] : path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static object Get(object node, string[] segments)
        {
            foreach (string segment in segments)
            {
                Dictionary<string, object> children = node as Dictionary<string, object>;
                if (children == null || !children.TryGetValue(segment, out node))
                {
                    return null;
                }
            }
            return node;
        }

        // Returns the new node; an emptied object becomes null (removed), as in Firebase.
        public static object Set(object node, string[] segments, int index, object value)
        {
            if (index == segments.Length)
            {
                return value;
            }
            Dictionary<string, object> children = node as Dictionary<string, object> ?? new Dictionary<string, object>();
            object current;
            children.TryGetValue(segments[index], out current);
            object child = Set(current, segments, index + 1, value);
            if (child == null)
            {
                children.Remove(segments[index]);
            }
            else
            {
                children[segments[index]] = child;
            }
            return children.Count == 0 ? null : children;
        }

        public static object Copy(object node)
        {
            Dictionary<string, object> children = node as Dictionary<string, object>;
            if (children == null)
            {
                return node;
            }
            Dictionary<string, object> copy = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in children)
            {
                copy[pair.Key] = Copy(pair.Value);
            }
            return copy;
        }

        public static object ToStored(object value)
        {
            if (value == null || value is string || value is bool)
            {
                return value;
            }
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            if (value is float || value is double || value is decimal)
            {
                return Number(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                Dictionary<string, object> children = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    AddChild(children, Convert.ToString(entry.Key, CultureInfo.InvariantCulture), entry.Value);
                }
                return children.Count == 0 ? null : children;
            }
            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                Dictionary<string, object> children = new Dictionary<string, object>();
                int index = 0;
                foreach (object item in list)
                {
                    AddChild(children, index.ToString(CultureInfo.InvariantCulture), item);
                    index++;
                }
                return children.Count == 0 ? null : children;
            }
            throw new ArgumentException("Firebase Database cannot store a value of type " + value.GetType().FullName);
        }

        public static object ToClr(object node)
        {
            Dictionary<string, object> children = node as Dictionary<string, object>;
            if (children == null)
            {
                return node;
            }
            int maxIndex;
            if (IsArrayLike(children, out maxIndex))
            {
                List<object> list = new List<object>();
                for (int i = 0; i <= maxIndex; i++)
                {
                    object item;
                    children.TryGetValue(i.ToString(CultureInfo.InvariantCulture), out item);
                    list.Add(ToClr(item));
                }
                return list;
            }
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (string key in SortedKeys(children))
            {
                result[key] = ToClr(children[key]);
            }
            return result;
        }

        public static string ToJson(object node)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    WriteJson(writer, node);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static List<string> SortedKeys(Dictionary<string, object> children)
        {
            List<string> keys = new List<string>(children.Keys);
            keys.Sort(CompareKeys);
            return keys;
        }

        // Keys that are 32-bit integers come first, in numeric order, then the rest by text.
        public static int CompareKeys(string a, string b)
        {
            int na;
            int nb;
            bool aNumber = IsIntegerKey(a, out na);
            bool bNumber = IsIntegerKey(b, out nb);
            if (aNumber && bNumber)
            {
                return na != nb ? na.CompareTo(nb) : string.CompareOrdinal(a, b);
            }
            if (aNumber != bNumber)
            {
                return aNumber ? -1 : 1;
            }
            return string.CompareOrdinal(a, b);
        }

        // Firebase's order of values: missing, false, true, numbers, strings, objects.
        public static int CompareValues(object a, object b)
        {
            int rankA = Rank(a);
            int rankB = Rank(b);
            if (rankA != rankB)
            {
                return rankA.CompareTo(rankB);
            }
            if (rankA == 3)
            {
                return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            }
            if (rankA == 4)
            {
                return string.CompareOrdinal((string)a, (string)b);
            }
            return 0;
        }

        private static int Rank(object value)
        {
            if (value == null)
            {
                return 0;
            }
            if (value is bool)
            {
                return (bool)value ? 2 : 1;
            }
            if (value is long || value is double)
            {
                return 3;
            }
            return value is string ? 4 : 5;
        }

        private static void AddChild(Dictionary<string, object> children, string key, object value)
        {
            object stored = ToStored(value);
            if (stored != null)
            {
                children[key] = stored;
            }
        }

        private static object Number(double value)
        {
            if (Math.Floor(value) == value && Math.Abs(value) < 9.2e18)
            {
                return (long)value;
            }
            return value;
        }

        private static void WriteJson(Utf8JsonWriter writer, object node)
        {
            Dictionary<string, object> children = node as Dictionary<string, object>;
            if (children != null)
            {
                writer.WriteStartObject();
                foreach (string key in SortedKeys(children))
                {
                    writer.WritePropertyName(key);
                    WriteJson(writer, children[key]);
                }
                writer.WriteEndObject();
            }
            else if (node is long)
            {
                writer.WriteNumberValue((long)node);
            }
            else if (node is double)
            {
                writer.WriteNumberValue((double)node);
            }
            else if (node is bool)
            {
                writer.WriteBooleanValue((bool)node);
            }
            else if (node is string)
            {
                writer.WriteStringValue((string)node);
            }
            else
            {
                writer.WriteNullValue();
            }
        }

        // Firebase reads an object as a list when all keys are non-negative integers and more
        // than half of the slots up to the largest are filled.
        private static bool IsArrayLike(Dictionary<string, object> children, out int maxIndex)
        {
            maxIndex = -1;
            foreach (string key in children.Keys)
            {
                int index;
                if (!IsIntegerKey(key, out index) || index < 0)
                {
                    return false;
                }
                maxIndex = Math.Max(maxIndex, index);
            }
            return maxIndex >= 0 && children.Count * 2 > maxIndex;
        }

        private static bool IsIntegerKey(string key, out int value)
        {
            value = 0;
            if (key.Length == 0 || key.Length > 11 || (key.Length > 1 && key[0] == '0') || key == "-0" || key.StartsWith("-0", StringComparison.Ordinal))
            {
                return false;
            }
            return int.TryParse(key, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }
    }
}
