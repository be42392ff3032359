// Stand-in for the kindergarten/school API server: the records it keeps, loaded from data.json
// beside it. Changes live in memory; the file is only read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using DTO.Responses;

namespace PriviRex.Server
{
    public class ServerData
    {
        public RegionInformation Region { get; set; }
        public List<District> Districts { get; set; }
        public List<Person> People { get; set; }
        public List<Person> Children { get; set; }
        public List<KindergartenRequestRecord> Requests { get; set; }
        public List<KindergartenRecord> Kindergartens { get; set; }
        public List<SchoolRecord> Schools { get; set; }
        public List<SchoolApplicationRecord> SchoolApplications { get; set; }
        public List<SchoolTypeDictionary> ClassTypes { get; set; }
        public Dictionary<string, List<Translation>> Dictionaries { get; set; }
        public List<PrivilegeRecord> Privileges { get; set; }
        public List<Translation> QueueStates { get; set; }
        public List<Translation> RequestStates { get; set; }
        public List<Translation> KindergartenTypes { get; set; }
        public Dictionary<string, string> Files { get; set; }

        public static ServerData Load(string path)
        {
            return JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path));
        }

        public Person Person(string iin) => People.FirstOrDefault(p => p.Iin == iin);

        public Person Child(string iin) => Children.FirstOrDefault(p => p.Iin == iin);

        public string Name(Translation translation, string culture) => translation == null ? null : culture == "kk" ? translation.Kk : translation.Ru;
    }

    public class District
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Person
    {
        public string Iin { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public DateTime BirthDate { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string AdditionalPhone { get; set; }
        public string Email { get; set; }
        public string AdditionalEmail { get; set; }

        public string FullName => $"{LastName} {FirstName} {MiddleName}".Trim();
    }

    public class HistoryRecord
    {
        public int State { get; set; }
        public DateTime DateTime { get; set; }
    }

    public class DocumentRecord
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string Title { get; set; }
        public bool Output { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// The key of a file in ServerData.Files, or the content itself in base64.
        /// </summary>
        public string Content { get; set; }
    }

    public class KindergartenRequestRecord
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string ChildIin { get; set; }
        public string ApplicantIin { get; set; }
        public int DistrictId { get; set; }
        public DateTime RegistrationDate { get; set; }
        public int Privilage { get; set; }
        public int StateInQueue { get; set; }
        public int State { get; set; }
        public bool IsApproved { get; set; }
        public bool IsDeleted { get; set; }
        public int? KindergartenId { get; set; }
        public List<HistoryRecord> History { get; set; } = new List<HistoryRecord>();
        public List<DocumentRecord> Documents { get; set; } = new List<DocumentRecord>();
    }

    public class KindergartenRecord
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public int DistrictId { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string WebSite { get; set; }
        public int Language { get; set; }
        public int FreeCount { get; set; }
    }

    public class SchoolRecord
    {
        public long Id { get; set; }
        public int DistrictId { get; set; }
        public string Title { get; set; }
        public string TitleKk { get; set; }
        public string Address { get; set; }
        public string WebSite { get; set; }
        public string Phone { get; set; }
        public List<FreePlace> FreePlaces { get; set; }
    }

    public class SchoolApplicationRecord
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string ChildIin { get; set; }
        public string ApplicantIin { get; set; }
        public long SchoolId { get; set; }
        public int Grade { get; set; }
        public int Language { get; set; }
        public long ClassTypeId { get; set; }
        public bool IsDesired { get; set; }
        public int Status { get; set; }
        public int State { get; set; }
        public DateTime CreationDate { get; set; }
        public string CancelReason { get; set; }
        public List<HistoryRecord> History { get; set; } = new List<HistoryRecord>();
        public List<DocumentRecord> Documents { get; set; } = new List<DocumentRecord>();
    }

    public class Translation
    {
        public long Id { get; set; }
        public string Ru { get; set; }
        public string Kk { get; set; }
        public string En { get; set; }
    }

    public class PrivilegeRecord
    {
        public int Value { get; set; }
        public string Name { get; set; }
        public string NameKk { get; set; }
        public int[] Purposes { get; set; }
    }
}
