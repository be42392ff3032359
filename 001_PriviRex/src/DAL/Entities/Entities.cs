/*
 * Declares the id and numeric code contracts that repositories and lookup records rely on. It also
 * declares a Realm-stored document input record with a string primary key, a code that defaults to
 * 0 and three localized names.
 */
using System.Resources;
using PriviRex.Helpers;
using Realms;

namespace PriviRex.DAL.Entities
{
    interface IEntity
    {
        string Id { get; set; }
    }

    interface IRefEntity
    {
        long Code { get; set;}
    }
    class DocumentInput : RealmObject, IRefEntity, IEntity
    {
        [PrimaryKey, Preserve] public string Id { get; set; }
        [Preserve] public long Code { get; set; } = 0;
        [Preserve] public string NameRu { get; set; }
        [Preserve] public string NameKz { get; set; }
        [Preserve] public string NameEn { get; set; }
    }
}
