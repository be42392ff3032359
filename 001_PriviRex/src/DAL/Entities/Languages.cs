/*
 * A Realm-persisted reference entry for languages with a numeric Code and Ru, Kz and En names. The
 * Preserve attribute keeps every member from being stripped by the linker.
 */
namespace PriviRex.DAL.Entities
{
    using Realms;

    [Preserve(AllMembers = true)]
    internal class Languages : RealmObject, IRefEntity, IEntity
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
