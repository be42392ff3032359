/*
 * A Realm-persisted reference entry for statuses, keyed by a unique string Id, with a numeric Code
 * and Ru, Kz and En names.
 */
namespace PriviRex.DAL.Entities
{
    using Realms;

    internal class Statuses : RealmObject, IRefEntity, IEntity
    {
        #region Properties

        [PrimaryKey]
        public string Id { get; set; }

        public long Code { get; set; }

        public string NameRu { get; set; }

        public string NameKz { get; set; }

        public string NameEn { get; set; }

        #endregion Properties
    }
}
