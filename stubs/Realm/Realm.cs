// Stand-in for the Realm database (Realms), which no registry serves here: objects live in one JSON
// file at the configured path. A commit writes it, a rollback drops the pending changes, and
// another instance on the same path sees what was committed. Only the members the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Realms
{
    public class RealmObject
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public class RealmConfiguration
    {
        public RealmConfiguration(string path)
        {
            DatabasePath = path;
        }

        public string DatabasePath { get; }

        public Type[] ObjectClasses { get; set; }

        /// <summary>
        /// SchemaVersion and ShouldDeleteIfMigrationNeeded are kept but never read in this stub,
        /// while the real Realm uses them to migrate the file, or to delete it, when the schema
        /// changes.
        /// </summary>
        public ulong SchemaVersion { get; set; }

        public bool ShouldDeleteIfMigrationNeeded { get; set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public class Transaction : IDisposable
    {
        private Realm _realm;

        internal Transaction(Realm realm)
        {
            _realm = realm;
        }

        public void Commit()
        {
            _realm?.CommitWrite();
            _realm = null;
        }

        public void Rollback()
        {
            _realm?.CancelWrite();
            _realm = null;
        }

        public void Dispose()
        {
            Rollback();
        }
    }

    public class Realm : IDisposable
    {
        private static readonly object FileLock = new object();
        private readonly RealmConfiguration _config;
        private Dictionary<string, List<RealmObject>> _data;
        private List<KeyValuePair<RealmObject, bool>> _pending;

        private Realm(RealmConfiguration config)
        {
            _config = config;
            _data = Load();
        }

        public event EventHandler<ErrorEventArgs> Error;

        public bool IsInTransaction => _pending != null;

        public static Realm GetInstance(RealmConfiguration config)
        {
            return new Realm(config);
        }

        public IQueryable<T> All<T>() where T : RealmObject
        {
            // This returns a copied snapshot, so later writes don't show in it, unlike the live,
            // self-updating results of the real Realm.
            return Objects(typeof(T)).Cast<T>().ToList().AsQueryable();
        }

        public T Find<T>(string primaryKey) where T : RealmObject
        {
            return All<T>().FirstOrDefault(o => Equals(KeyOf(o), primaryKey));
        }

        /// <summary>
        /// Objects stay plain instances here, so setting their properties outside a transaction
        /// doesn't throw as it does on a managed real object. A duplicate key gives
        /// InvalidOperationException rather than Realm's own duplicate-key exception.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            EnsureInTransaction();
            var list = Objects(obj.GetType());
            var key = KeyOf(obj);
            var existing = list.FindIndex(o => Equals(KeyOf(o), key));
            if (existing >= 0 && !update)
            {
                throw new InvalidOperationException($"An object of type {obj.GetType().Name} with the key {key} exists already.");
            }
            if (existing >= 0)
            {
                list[existing] = obj;
            }
            else
            {
                list.Add(obj);
            }
            _pending.Add(new KeyValuePair<RealmObject, bool>(obj, true));
            return obj;
        }

        public void Remove(RealmObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            EnsureInTransaction();
            Objects(obj.GetType()).RemoveAll(o => Equals(KeyOf(o), KeyOf(obj)));
            _pending.Add(new KeyValuePair<RealmObject, bool>(obj, false));
        }

        public void RemoveRange<T>(IQueryable<T> range) where T : RealmObject
        {
            foreach (var obj in range.ToList())
            {
                Remove(obj);
            }
        }

        public Transaction BeginWrite()
        {
            if (IsInTransaction)
            {
                throw new InvalidOperationException("The Realm is already in a write transaction.");
            }
            _data = Load();
            _pending = new List<KeyValuePair<RealmObject, bool>>();
            return new Transaction(this);
        }

        public bool Refresh()
        {
            if (!IsInTransaction)
            {
                _data = Load();
            }
            return true;
        }

        public void Dispose()
        {
            CancelWrite();
        }

        internal void CommitWrite()
        {
            if (!IsInTransaction)
            {
                return;
            }
            try
            {
                lock (FileLock)
                {
                    // Changes are replayed onto what the file holds now, so transactions of other
                    // instances committed meanwhile are kept.
                    var current = Load();
                    foreach (var change in _pending)
                    {
                        var list = Objects(current, change.Key.GetType());
                        var key = KeyOf(change.Key);
                        list.RemoveAll(o => Equals(KeyOf(o), key));
                        if (change.Value)
                        {
                            list.Add(change.Key);
                        }
                    }
                    var json = new JObject();
                    foreach (var pair in current)
                    {
                        json[pair.Key] = JArray.FromObject(pair.Value);
                    }
                    var folder = Path.GetDirectoryName(Path.GetFullPath(_config.DatabasePath));
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(_config.DatabasePath, json.ToString());
                    _data = current;
                }
            }
            catch (Exception e)
            {
                Error?.Invoke(this, new ErrorEventArgs(e));
                throw;
            }
            finally
            {
                _pending = null;
            }
        }

        internal void CancelWrite()
        {
            if (IsInTransaction)
            {
                _pending = null;
                _data = Load();
            }
        }

        private void EnsureInTransaction()
        {
            if (!IsInTransaction)
            {
                throw new InvalidOperationException("Cannot modify managed objects outside of a write transaction.");
            }
        }

        private List<RealmObject> Objects(Type type)
        {
            return Objects(_data, type);
        }

        private static List<RealmObject> Objects(Dictionary<string, List<RealmObject>> data, Type type)
        {
            if (!data.TryGetValue(type.FullName, out var list))
            {
                data[type.FullName] = list = new List<RealmObject>();
            }
            return list;
        }

        private Dictionary<string, List<RealmObject>> Load()
        {
            var data = new Dictionary<string, List<RealmObject>>();
            lock (FileLock)
            {
                if (!File.Exists(_config.DatabasePath))
                {
                    return data;
                }
                var json = JObject.Parse(File.ReadAllText(_config.DatabasePath));
                // Only the types listed in ObjectClasses are read, so with none listed nothing
                // loads. The real Realm then takes every RealmObject class.
                foreach (var type in _config.ObjectClasses ?? new Type[0])
                {
                    if (json[type.FullName] is JArray items)
                    {
                        data[type.FullName] = items.Select(i => (RealmObject)i.ToObject(type)).ToList();
                    }
                }
            }
            return data;
        }

        private static object KeyOf(object obj)
        {
            var key = obj.GetType().GetProperties()
                .FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);
            return key == null ? obj : key.GetValue(obj);
        }
    }
}
