/*
 * Builds one shared Realm configuration on first use and opens Realm instances with it. Init
 * creates the configuration under a lock and marks the class initialized. GetSession calls Init
 * when no configuration exists yet, opens a Realm with that configuration and attaches a handler
 * that writes any error message to the console. The database path comes from the DbPath setting,
 * so that setting should hold its final value before the first session is requested.
 */
using System;
using System.IO;
using PriviRex.DAL.Entities;
using PriviRex.Helpers;
using Realms;

namespace PriviRex.DAL
{
    static class DbProvider
    {
        private static RealmConfiguration Configuration;
        private static readonly object _syncObject = new object();
        /// <summary>
        /// Read and set only inside the lock, so concurrent Init calls build the configuration at
        /// most once.
        /// </summary>
        private static bool Initialized = false;

        public static void Init ()
        {
            lock (_syncObject)
            {
                if (Initialized)
                {
                    return;
                }

                // The database file "calvalia" lives under the stored DbPath.
                var dbPath = Path.Combine(GlobalSettingsHelper.Instance.DbPath, "calvalia");

                // The configuration lists the six entity classes the database stores at schema
                // version 4. Because deletion on migration is off, an existing file is not wiped
                // when its schema differs.
                Configuration = new RealmConfiguration(dbPath)
                {
                    ObjectClasses = new Type[]
                    {
                        typeof(Languages),
                        typeof(States),
                        typeof(DocumentInput),
                        typeof(Statuses)
                        , typeof(DocumentOutput), typeof(HistoryStates)
                    },

                    ShouldDeleteIfMigrationNeeded = false,
                    SchemaVersion = 4
                    // ShouldDeleteIfMigrationNeeded -- for scheme change before implementing migration procedure.
                };
                Initialized = true;
            }
        }

        public static Realm GetSession ()
        {
            // Init also returns early once it has run, so this check only avoids taking the lock
            // on later calls.
            if (Configuration == null)
            {
                Init();
            }
            var realm = Realm.GetInstance(Configuration);
            realm.Error += (sender, args) =>
            {
                var e = args.Exception;
                Console.WriteLine("ERROR " + e.Message);
            };
            return realm;
        }
    }
}
