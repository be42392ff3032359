// Stand-in for the kindergarten/school API server and its SMS gateway, which cannot be had here:
// ASP.NET Core on loopback (--urls), every path of API_URL that a job calls, each answer computed
// from data.json and from the requests. The SMS gateway writes "SMS to <phone>: <code>".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DTO;
using DTO.Constants;
using DTO.Responses;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace PriviRex.Server
{
    public static class ServerApp
    {
        public const string SmsTooOften = "To match request for sms sending. Try after 2 min";

        private static readonly Dictionary<int, string> TypeGuids = new Dictionary<int, string>
        {
            { 0, StepDefinitions.Goverenment },
            { 1, StepDefinitions.Private },
            { 2, StepDefinitions.Vilaged },
            { 3, StepDefinitions.Minicenter },
            { 5, StepDefinitions.PreSchool }
        };

        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        /// <summary>
        /// Builds the server on the addresses of --urls with the data of data.json beside it.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var api = new Api(ServerData.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
            api.Map(app);
            return app;
        }

        private class Api
        {
            private readonly ServerData _data;
            private readonly object _sync = new object();
            private readonly ConcurrentDictionary<string, string> _codes = new ConcurrentDictionary<string, string>();
            private readonly ConcurrentDictionary<string, DateTime> _sent = new ConcurrentDictionary<string, DateTime>();
            private readonly ConcurrentDictionary<string, string> _tokens = new ConcurrentDictionary<string, string>();

            public Api(ServerData data)
            {
                _data = data;
            }

            public void Map(WebApplication app)
            {
                app.Use(async (context, next) =>
                {
                    var path = context.Request.Path.Value ?? "";
                    var open = path.StartsWith("/api/auth/sms") || path.StartsWith("/api/auth/authentication") || path.StartsWith("/api/common/region");
                    if (!open && Iin(context) == null)
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        await context.Response.WriteAsync("Unauthorized: sign in first");
                        return;
                    }
                    await next();
                });

                app.MapPost("/api/auth/sms", (string phone) => SendSms(phone));
                app.MapPost("/api/auth/authentication", (AuthorizeBody body) => Authenticate(body));
                app.MapPost("/api/auth/verifySms", (VerifyBody body) => Verify(body.Phone, body.Code) ? Ok() : Fail("Invalid code"));

                app.MapGet("/api/common/regionInfo", () => Ok(_data.Region));
                app.MapGet("/api/common/regions", () => Ok(_data.Districts.Select(d => new SubregionInformation { Value = d.Id.ToString(), Name = d.Name }).ToArray()));
                app.MapGet("/api/common/getInfoByIin/{iin}", (string iin) => UserInfo(iin));

                app.MapGet("/api/user/getUserInfo/", (HttpContext c, string xin) => GetUser(c, xin));
                app.MapPost("/api/user/updateUserInfo", (HttpContext c, UserBody body) => UpdateUser(c, body));

                app.MapGet("/api/dictionaries/schools", (HttpContext c) => Schools(c));
                app.MapGet("/api/dictionaries/classTypes", () => Ok(_data.ClassTypes.ToArray()));
                app.MapGet("/api/dictionaries/{group}/{name}", (string group, string name) => Dictionary(group + "/" + name));

                app.MapGet("/api/privilage/getAwailable", (string privilagePurpose) => Privileges(privilagePurpose));
                app.MapPut("/api/PrivilageApi", (HttpContext c, ChangePrivilegeBody body) => ChangePrivilege(c, body));

                app.MapPost("/new", (HttpContext c, AddStatement body) => NewKindergartenRequest(c, body));
                app.MapPost("/requests", (HttpContext c) => Requests(c));
                app.MapPost("/details", (HttpContext c, DetailsBody body) => Details(c, body));
                app.MapPost("/searchQueue", (HttpContext c, SearchBody body) => Search(c, body));
                app.MapGet("/api/kindergarten/awaliable", (HttpContext c, int requestId) => AvailableActions(c, requestId));
                app.MapPost("/api/kindergarten/byType", (HttpContext c, ByTypeBody body) => ByType(c, body));
                app.MapPost("/api/kindergarten/execute", (HttpContext c, ExecuteBody body) => Execute(c, body));
                app.MapPost("/api/action/approveInterest", (HttpContext c, ExecuteBody body) => ApproveInterest(c, body.RequestId));

                app.MapPost("/api/actions/receive", (HttpContext c, AddStatement body) => NewSchoolApplication(c, body));
                app.MapPost("/api/actions/cancel", (HttpContext c, CancelBody body) => CancelSchoolApplication(c, body));
                app.MapGet("/api/applications", (HttpContext c) => SchoolApplications(c));
                app.MapGet("/api/applications/{id}", (HttpContext c, int id) => SchoolApplication(c, id));

                app.MapGet("/api/documents/{direction}/{id}", (HttpContext c, string direction, int id) => SchoolDocument(c, direction == "output", id));
                app.MapGet("/api/documents/{direction}/{id}/{requestId}", (HttpContext c, string direction, int id, int requestId) => KindergartenDocument(c, direction == "output", id, requestId));
            }

            private static SimpleResponse Ok() => new SimpleResponse { IsSuccess = true };

            private static SimpleResponse<T> Ok<T>(T data) => new SimpleResponse<T> { IsSuccess = true, Data = data };

            private static SimpleResponse<object> Fail(string error, short code = 0) => new SimpleResponse<object> { IsSuccess = false, ErrorText = error, Code = code };

            private string Iin(HttpContext context)
            {
                var header = context.Request.Headers.Authorization.ToString();
                return header.StartsWith("Bearer ") && _tokens.TryGetValue(header.Substring(7), out var iin) ? iin : null;
            }

            private static int District(HttpContext context)
            {
                return int.TryParse(context.Request.Headers["Region"].ToString(), out var id) ? id : 1;
            }

            private static string Culture(HttpContext context)
            {
                return context.Request.Headers.AcceptLanguage.ToString().StartsWith("kk") ? "kk" : "ru";
            }

            private object SendSms(string phone)
            {
                var now = DateTime.UtcNow;
                if (_sent.TryGetValue(phone ?? "", out var sent) && now - sent < TimeSpan.FromMinutes(2))
                {
                    return new SmsCodeResponseDto { IsSuccess = false, ErrorText = SmsTooOften };
                }
                var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                _sent[phone ?? ""] = now;
                _codes[phone ?? ""] = code;
                Console.WriteLine($"SMS to {phone}: {code}");
                return new SmsCodeResponseDto { IsSuccess = true };
            }

            /// <summary>
            /// Takes the code sent to the phone; a code serves once.
            /// </summary>
            private bool Verify(string phone, string code)
            {
                if (phone == null || !_codes.TryGetValue(phone, out var sent) || sent != code)
                {
                    return false;
                }
                _codes.TryRemove(phone, out _);
                return true;
            }

            private object Authenticate(AuthorizeBody body)
            {
                if (!Verify(body.Phone, body.Code))
                {
                    return Fail("Invalid code");
                }
                var person = _data.Person(body.UserName);
                if (person == null || person.Phone != body.Phone)
                {
                    return Fail("Bad credentials: the phone is not confirmed for this IIN");
                }
                var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
                _tokens[token] = person.Iin;
                return Ok(new AuthenticationResultDto { JWTToken = token, CreatedAt = DateTime.UtcNow, Issuer = "PriviRex stand-in", Description = person.Iin });
            }

            private object UserInfo(string iin)
            {
                var person = _data.Person(iin);
                return person == null
                    ? Fail("Person not found")
                    : Ok(new UserInfo { FirstName = person.FirstName, LastName = person.LastName, MiddleName = person.MiddleName, BirthDate = person.BirthDate });
            }

            private object GetUser(HttpContext context, string xin)
            {
                var person = _data.Person(Iin(context));
                if (person.Iin != xin)
                {
                    return Fail("Another person's data");
                }
                return Ok(new UserBody { IIN = person.Iin, Phone = person.Phone, AddittionalPhone = person.AdditionalPhone, Email = person.Email, AddittionalEmail = person.AdditionalEmail });
            }

            private object UpdateUser(HttpContext context, UserBody body)
            {
                var person = _data.Person(Iin(context));
                if (body.IIN != person.Iin || string.IsNullOrEmpty(body.Phone))
                {
                    return Fail("Invalid contacts");
                }
                lock (_sync)
                {
                    person.Phone = body.Phone;
                    person.AdditionalPhone = body.AddittionalPhone;
                    person.Email = body.Email;
                    person.AdditionalEmail = body.AddittionalEmail;
                }
                return Ok(body);
            }

            /// <summary>
            /// The dictionary once per language, in the order ru, kk, en.
            /// </summary>
            private object Dictionary(string name)
            {
                if (!_data.Dictionaries.TryGetValue(name, out var entries))
                {
                    return Results.NotFound("No dictionary " + name);
                }
                return Ok(new[]
                {
                    new LocalizationDictionary { Locale = "ru", Translations = entries.Select(e => new BaseLocalizedModel { Id = e.Id, Text = e.Ru }).ToArray() },
                    new LocalizationDictionary { Locale = "kk", Translations = entries.Select(e => new BaseLocalizedModel { Id = e.Id, Text = e.Kk }).ToArray() },
                    new LocalizationDictionary { Locale = "en", Translations = entries.Select(e => new BaseLocalizedModel { Id = e.Id, Text = e.En }).ToArray() }
                });
            }

            private object Privileges(string purpose)
            {
                if (!Enum.TryParse<PrivilagePurpose>(purpose, out var value) || !Enum.IsDefined(typeof(PrivilagePurpose), value))
                {
                    return Fail("Unknown privilege purpose " + purpose);
                }
                return Ok(_data.Privileges.Where(p => p.Purposes.Contains((int)value)).Select(p => new PrivilageDto { Name = p.Name, Value = p.Value }).ToArray());
            }

            private object Schools(HttpContext context)
            {
                var district = District(context);
                var kk = Culture(context) == "kk";
                return Ok(_data.Schools.Where(s => s.DistrictId == district).Select(s => new
                {
                    s.Id,
                    Title = kk ? s.TitleKk : s.Title,
                    s.Address,
                    s.WebSite,
                    s.Phone,
                    s.FreePlaces
                }).ToArray());
            }

            /// <summary>
            /// Active requests of the district in registration order; the privilege queue holds
            /// those with a privilege.
            /// </summary>
            private int[] QueueNumbers(KindergartenRequestRecord request)
            {
                if (request.StateInQueue != 1)
                {
                    return new[] { 0, 0 };
                }
                var queue = _data.Requests
                    .Where(r => r.DistrictId == request.DistrictId && r.StateInQueue == 1 && !r.IsDeleted)
                    .OrderBy(r => r.RegistrationDate).ThenBy(r => r.Id).ToList();
                var privileged = queue.Where(r => r.Privilage != 0).ToList();
                return new[] { queue.IndexOf(request) + 1, request.Privilage != 0 ? privileged.IndexOf(request) + 1 : 0 };
            }

            private KindergartenRequestRecord OwnRequest(HttpContext context, long id)
            {
                var iin = Iin(context);
                return _data.Requests.FirstOrDefault(r => r.Id == id && r.ApplicantIin == iin && !r.IsDeleted);
            }

            private List<DocumentRecord> Documents(List<Document> documents, int type, string title)
            {
                return (documents ?? new List<Document>()).Select(d => new DocumentRecord
                {
                    Type = type,
                    Title = title,
                    CreationDate = DateTime.Now,
                    Content = d.Content
                }).ToList();
            }

            private static void Number(List<DocumentRecord> documents, int first)
            {
                foreach (var document in documents)
                {
                    document.Id = first++;
                }
            }

            private object NewKindergartenRequest(HttpContext context, AddStatement body)
            {
                var applicant = Iin(context);
                var childIin = body?.Child?.Profile?.Iin;
                if (_data.Child(childIin) == null)
                {
                    return Fail("Child not found: " + childIin);
                }
                if (body.Info?.BirthCertificate == null || body.Info.BirthCertificate.Count == 0)
                {
                    return Fail("The birth certificate is missing");
                }
                if (body.Info.Privilage != 0 && (body.Info.BaseDoc == null || body.Info.BaseDoc.Count == 0))
                {
                    return Fail("The privilege document is missing");
                }
                lock (_sync)
                {
                    if (_data.Requests.Any(r => r.ChildIin == childIin && !r.IsDeleted && (r.StateInQueue == 1 || r.StateInQueue == 3)))
                    {
                        return Fail("The child is in the queue already");
                    }
                    var id = _data.Requests.Max(r => r.Id) + 1;
                    var documents = Documents(body.Info.BirthCertificate, (int)DocumentTypeEnum.BirthdayCertificate, "Свидетельство о рождении")
                        .Concat(Documents(body.Info.BaseDoc, (int)DocumentTypeEnum.Diploma, "Документ о льготе")).ToList();
                    Number(documents, id * 100);
                    var request = new KindergartenRequestRecord
                    {
                        Id = id,
                        Number = $"KG-{id:D5}",
                        ChildIin = childIin,
                        ApplicantIin = applicant,
                        DistrictId = District(context),
                        RegistrationDate = DateTime.Now,
                        Privilage = body.Info.Privilage,
                        StateInQueue = 1,
                        State = 1,
                        History = new List<HistoryRecord> { new HistoryRecord { State = 1, DateTime = DateTime.Now } },
                        Documents = documents
                    };
                    _data.Requests.Add(request);
                    return Ok(new RequestSaveResultDto { RequestId = id, QueueNumber = QueueNumbers(request)[0].ToString(), Uid = Guid.NewGuid().ToString() });
                }
            }

            private object Requests(HttpContext context)
            {
                var iin = Iin(context);
                return Ok(_data.Requests.Where(r => r.ApplicantIin == iin).Select(r =>
                {
                    var child = _data.Child(r.ChildIin);
                    return new { r.Id, r.IsDeleted, ChildFullName = child.FullName, ChildXin = child.Iin, ChildBirthDateText = child.BirthDate.ToString("dd.MM.yyyy") };
                }).ToArray());
            }

            private LocalizedString<int> Localized(List<Translation> names, int value)
            {
                var name = names.FirstOrDefault(n => n.Id == value);
                return new LocalizedString<int> { Value = value, Ru = name?.Ru, Kk = name?.Kk, En = name?.En };
            }

            private object Details(HttpContext context, DetailsBody body)
            {
                var request = OwnRequest(context, body.Id);
                if (request == null || body.ApplicantXin != request.ApplicantIin)
                {
                    return Fail("Request not found");
                }
                var applicant = _data.Person(request.ApplicantIin);
                var child = _data.Child(request.ChildIin);
                var numbers = QueueNumbers(request);
                var privilege = _data.Privileges.FirstOrDefault(p => p.Value == request.Privilage);
                AttachmentDto Attachment(DocumentRecord d, AttachmentDto a)
                {
                    a.Id = d.Id;
                    a.Title = d.Title;
                    a.RequestNumber = request.Number;
                    a.Service = "Kindergarten";
                    a.CreationDate = d.CreationDate.ToString("dd.MM.yyyy");
                    return a;
                }
                return Ok(new RequestDetailDto
                {
                    Applicant = new ApplicantInfo
                    {
                        Xin = applicant.Iin,
                        Name = applicant.FullName,
                        BirthDate = applicant.BirthDate.ToString("dd.MM.yyyy"),
                        Address = applicant.Address,
                        Email = applicant.Email,
                        Phone = applicant.Phone
                    },
                    Child = new ChildrenInfo
                    {
                        Xin = child.Iin,
                        Name = child.FullName,
                        BirthDate = child.BirthDate.ToString("dd.MM.yyyy"),
                        Privilage = new LocalizedString<int> { Value = request.Privilage, Ru = privilege?.Name, Kk = privilege?.NameKk, En = privilege?.Name },
                        ActualQueueNumber = numbers[0],
                        PrivilageQueueNumber = numbers[1],
                        RequestId = request.Id
                    },
                    Request = new RequestInfo
                    {
                        RequestNumber = request.Number,
                        CreationDateTime = request.RegistrationDate,
                        ConNumber = request.Number,
                        PepNumber = request.Id.ToString(),
                        StateDateTime = request.History.Last().DateTime,
                        AddittionalEmail = applicant.AdditionalEmail,
                        AddittionalPhone = applicant.AdditionalPhone,
                        StateInQueue = Localized(_data.QueueStates, request.StateInQueue),
                        State = Localized(_data.RequestStates, request.State),
                        IsApproved = request.IsApproved
                    },
                    States = new DTO.StateInfo
                    {
                        History = request.History.Select(h => new RequestHistoryModel
                        {
                            State = _data.Name(_data.QueueStates.FirstOrDefault(s => s.Id == h.State), Culture(context)),
                            DateTime = h.DateTime
                        }).ToList()
                    },
                    Documents = new DocumentsInfo
                    {
                        RequestId = request.Id,
                        CommonDocuments = request.Documents.Where(d => d.Output).Select(d => (RequestDocument)Attachment(d, new RequestDocument())).ToList(),
                        AddittionalDocuments = request.Documents.Where(d => !d.Output).Select(d => (RequestAttachmentModel)Attachment(d, new RequestAttachmentModel())).ToList()
                    }
                });
            }

            private object Search(HttpContext context, SearchBody body)
            {
                var district = District(context);
                var children = body.ChildrenIin != null
                    ? _data.Children.Where(c => c.Iin == body.ChildrenIin)
                    : _data.Children.Where(c =>
                        string.Equals(c.LastName, body.LastName?.Trim(), StringComparison.OrdinalIgnoreCase)
                        && string.Equals(c.FirstName, body.FirstName?.Trim(), StringComparison.OrdinalIgnoreCase)
                        && string.Equals(c.MiddleName ?? "", body.MiddleName?.Trim() ?? "", StringComparison.OrdinalIgnoreCase)
                        && c.BirthDate.Date == body.BirthDate?.Date);
                var found = children.SelectMany(c => _data.Requests
                        .Where(r => r.ChildIin == c.Iin && r.DistrictId == district && r.StateInQueue == 1 && !r.IsDeleted)
                        .Select(r => new { Child = c, Numbers = QueueNumbers(r) }))
                    .Select(u => new QueueNumberDto
                    {
                        QueueNumber = u.Numbers[0],
                        PrivilageQueueNumber = u.Numbers[1],
                        ChildrenFullName = u.Child.FullName,
                        ChildBirthDate = u.Child.BirthDate
                    }).ToArray();
                return Ok(found);
            }

            private object AvailableActions(HttpContext context, int requestId)
            {
                var request = OwnRequest(context, requestId);
                if (request == null)
                {
                    return Fail("Request not found");
                }
                var kk = Culture(context) == "kk";
                var types = request.StateInQueue != 1
                    ? new List<int>()
                    : _data.Kindergartens.Where(k => k.DistrictId == request.DistrictId && k.FreeCount > 0 && TypeGuids.ContainsKey(k.Type))
                        .Select(k => k.Type).Distinct().OrderBy(t => t).ToList();
                return Ok(types.Select(t => new TransitionDto
                {
                    Definition = TypeGuids[t],
                    Name = _data.Name(_data.KindergartenTypes.FirstOrDefault(n => n.Id == t), kk ? "kk" : "ru"),
                    ActionName = "Select"
                }).ToArray());
            }

            private object ByType(HttpContext context, ByTypeBody body)
            {
                var request = OwnRequest(context, body.RequestId);
                if (request == null)
                {
                    return Fail("Request not found");
                }
                var typeName = _data.KindergartenTypes.FirstOrDefault(n => n.Id == body.FreePlaceType);
                return Ok(new KindergartenSelectionDto
                {
                    RequestId = request.Id,
                    FreePlaceType = body.FreePlaceType,
                    DayCareFreePlaces = _data.Kindergartens
                        .Where(k => k.DistrictId == request.DistrictId && k.Type == body.FreePlaceType && k.FreeCount > 0)
                        .Select(k => new DayCareFreePlaceDto
                        {
                            Id = k.Id,
                            DayCareType = k.Type,
                            DayCareTypeText = typeName?.Ru,
                            DayCareWebSite = k.WebSite,
                            Title = k.Title,
                            Address = k.Address,
                            Phone = k.Phone,
                            Language = k.Language,
                            FreeCount = k.FreeCount
                        }).ToList()
                });
            }

            /// <summary>
            /// Books the free place: a child with an active referral gets Code 100.
            /// </summary>
            private object Execute(HttpContext context, ExecuteBody body)
            {
                lock (_sync)
                {
                    var request = OwnRequest(context, body.RequestId);
                    if (request == null)
                    {
                        return Fail("Request not found");
                    }
                    if (_data.Requests.Any(r => r.ChildIin == request.ChildIin && r.StateInQueue == 3 && !r.IsDeleted))
                    {
                        return Fail("The child has an active referral", 100);
                    }
                    var kindergarten = _data.Kindergartens.FirstOrDefault(k => k.Id == body.FreePlaceId && k.Type == body.FreePlaceType && k.DistrictId == request.DistrictId);
                    if (request.StateInQueue != 1 || kindergarten == null || kindergarten.FreeCount <= 0)
                    {
                        return Fail("No free place");
                    }
                    kindergarten.FreeCount--;
                    request.StateInQueue = 3;
                    request.KindergartenId = kindergarten.Id;
                    request.History.Add(new HistoryRecord { State = 3, DateTime = DateTime.Now });
                    request.Documents.Add(new DocumentRecord
                    {
                        Id = request.Id * 100 + request.Documents.Count,
                        Type = 1,
                        Title = "Направление в ДДО",
                        Output = true,
                        CreationDate = DateTime.Now,
                        Content = "referral.pdf"
                    });
                    return Ok();
                }
            }

            private object ApproveInterest(HttpContext context, long requestId)
            {
                lock (_sync)
                {
                    var request = OwnRequest(context, requestId);
                    if (request == null || request.StateInQueue == 3 || request.StateInQueue == 5)
                    {
                        return Fail("Interest cannot be approved for this request");
                    }
                    if (request.IsApproved)
                    {
                        return Fail("Interest is approved already");
                    }
                    request.IsApproved = true;
                    return Ok();
                }
            }

            private object ChangePrivilege(HttpContext context, ChangePrivilegeBody body)
            {
                lock (_sync)
                {
                    var request = OwnRequest(context, body.Id);
                    if (request == null || request.StateInQueue != 1)
                    {
                        return Fail("The privilege of this request cannot be changed");
                    }
                    var privilege = _data.Privileges.FirstOrDefault(p => p.Value == body.Privilage && p.Purposes.Contains((int)PrivilagePurpose.Changing));
                    if (privilege == null)
                    {
                        return Fail("Unknown privilege");
                    }
                    if (privilege.Value != 0 && (body.Files == null || body.Files.Length == 0))
                    {
                        return Fail("The privilege document is missing");
                    }
                    request.Privilage = privilege.Value;
                    var documents = (body.Files ?? new FileBody[0]).Select(f => new DocumentRecord
                    {
                        Type = (int)DocumentTypeEnum.Diploma,
                        Title = "Документ о льготе",
                        CreationDate = DateTime.Now,
                        Content = f.Content
                    }).ToList();
                    Number(documents, request.Id * 100 + request.Documents.Count);
                    request.Documents.AddRange(documents);
                    request.History.Add(new HistoryRecord { State = request.StateInQueue, DateTime = DateTime.Now });
                    return Ok();
                }
            }

            private object NewSchoolApplication(HttpContext context, AddStatement body)
            {
                var childIin = body?.Child?.Profile?.Iin;
                var info = body?.Info;
                if (_data.Child(childIin) == null)
                {
                    return Fail("Child not found: " + childIin);
                }
                if (info.BirthCertificate == null || info.BirthCertificate.Count == 0)
                {
                    return Fail("The birth certificate is missing");
                }
                var school = _data.Schools.FirstOrDefault(s => s.Id == info.SchoolId && s.DistrictId == District(context));
                if (school == null || !school.FreePlaces.Any(p => p.Grade == info.Grade && p.Language == info.Language && p.FreeCount > 0))
                {
                    return Fail("No free place in this school");
                }
                if (!_data.ClassTypes.Any(c => c.Id == info.ClassTypeId))
                {
                    return Fail("Unknown class type");
                }
                lock (_sync)
                {
                    if (_data.SchoolApplications.Any(a => a.ChildIin == childIin && (a.Status == 1 || a.Status == 4)))
                    {
                        return Fail("The child has an application already");
                    }
                    var id = _data.SchoolApplications.Max(a => a.Id) + 1;
                    var documents = Documents(info.BirthCertificate, (int)DocumentTypeEnum.BirthdayCertificate, null)
                        .Concat(Documents(info.BaseDoc, (int)DocumentTypeEnum.Diploma, null)).ToList();
                    Number(documents, id * 100);
                    _data.SchoolApplications.Add(new SchoolApplicationRecord
                    {
                        Id = id,
                        Number = $"SCH-{id:D5}",
                        ChildIin = childIin,
                        ApplicantIin = Iin(context),
                        SchoolId = school.Id,
                        Grade = info.Grade,
                        Language = (int)info.Language,
                        ClassTypeId = info.ClassTypeId,
                        IsDesired = info.IsDesired,
                        Status = 1,
                        State = 1,
                        CreationDate = DateTime.Now,
                        History = new List<HistoryRecord> { new HistoryRecord { State = 1, DateTime = DateTime.Now } },
                        Documents = documents
                    });
                    return Ok(new RequestSaveResultDto { RequestId = id, Uid = Guid.NewGuid().ToString() });
                }
            }

            private object CancelSchoolApplication(HttpContext context, CancelBody body)
            {
                lock (_sync)
                {
                    var iin = Iin(context);
                    var application = _data.SchoolApplications.FirstOrDefault(a => a.Id == body.FormId && a.ApplicantIin == iin);
                    if (application == null || !(application.Status == 1 || application.Status == 4) || string.IsNullOrWhiteSpace(body.Reason))
                    {
                        return Fail("The application cannot be cancelled");
                    }
                    application.Status = 3;
                    application.State = 3;
                    application.CancelReason = body.Reason;
                    application.History.Add(new HistoryRecord { State = 3, DateTime = DateTime.Now });
                    return Ok();
                }
            }

            private object SchoolApplications(HttpContext context)
            {
                var iin = Iin(context);
                var applicant = _data.Person(iin);
                var statuses = _data.Dictionaries["application/statuses"];
                return Ok(_data.SchoolApplications.Where(a => a.ApplicantIin == iin).Select(a =>
                {
                    var child = _data.Child(a.ChildIin);
                    return new SchoolHistory
                    {
                        Id = a.Id,
                        Number = a.Number,
                        CreationDate = a.CreationDate,
                        ChildIin = child.Iin,
                        ChildFullName = child.FullName,
                        ChildBirthDate = child.BirthDate,
                        ApplicantIin = iin,
                        ApplicantFullName = applicant.FullName,
                        RequestStatusText = _data.Name(statuses.FirstOrDefault(s => s.Id == a.Status), Culture(context)),
                        Status = a.Status,
                        Grade = a.Grade,
                        SchoolId = (int)a.SchoolId
                    };
                }).ToList());
            }

            private object SchoolApplication(HttpContext context, int id)
            {
                var iin = Iin(context);
                var a = _data.SchoolApplications.FirstOrDefault(s => s.Id == id && s.ApplicantIin == iin);
                if (a == null)
                {
                    return Fail("Application not found");
                }
                var applicant = _data.Person(iin);
                var child = _data.Child(a.ChildIin);
                var school = _data.Schools.First(s => s.Id == a.SchoolId);
                return Ok(new SchoolDetailInfo
                {
                    Applicant = new Applicant { Xin = applicant.Iin, Name = applicant.FullName, BirthDate = applicant.BirthDate.ToString("dd.MM.yyyy"), Address = applicant.Address, Email = applicant.Email, Phone = applicant.Phone },
                    Child = new DTO.Responses.Child { Xin = child.Iin, Name = child.FullName, BirthDate = child.BirthDate.ToString("dd.MM.yyyy"), Address = child.Address },
                    Request = new Request
                    {
                        Id = a.Id,
                        RequestNumber = a.Number,
                        CreationDateTime = a.CreationDate.ToString("dd.MM.yyyy"),
                        State = a.State,
                        Status = a.Status,
                        StateDateTime = a.History.Last().DateTime.ToString("dd.MM.yyyy"),
                        AddittionalEmail = applicant.AdditionalEmail,
                        AddittionalPhone = applicant.AdditionalPhone,
                        School = new School { Value = (int)school.Id, Ru = school.Title, Kk = school.TitleKk, En = school.Title },
                        Language = a.Language,
                        IsDesired = a.IsDesired,
                        ClassTypeId = a.ClassTypeId
                    },
                    States = new StatesInfo { States = a.History.Select(h => new DTO.Responses.StateInfo { State = h.State, DateTime = h.DateTime }).ToList() },
                    Documents = new Documents
                    {
                        AttachmentDocuments = a.Documents.Where(d => !d.Output).Select(d => new AttachmentDocument { Id = d.Id, Type = d.Type }).ToList(),
                        OutputDocuments = a.Documents.Where(d => d.Output).Select(d => new OutputDocument { Id = d.Id, Type = d.Type, CreationDate = d.CreationDate.ToString("dd.MM.yyyy") }).ToList()
                    }
                });
            }

            private object Content(DocumentRecord document)
            {
                if (document == null)
                {
                    return Fail("Document not found");
                }
                return Ok(_data.Files.TryGetValue(document.Content, out var file) ? file : document.Content);
            }

            private object SchoolDocument(HttpContext context, bool output, int id)
            {
                var iin = Iin(context);
                return Content(_data.SchoolApplications.Where(a => a.ApplicantIin == iin)
                    .SelectMany(a => a.Documents).FirstOrDefault(d => d.Id == id && d.Output == output));
            }

            private object KindergartenDocument(HttpContext context, bool output, int id, int requestId)
            {
                return Content(OwnRequest(context, requestId)?.Documents.FirstOrDefault(d => d.Id == id && d.Output == output));
            }
        }

        public class AuthorizeBody
        {
            public string UserName { get; set; }
            public string Phone { get; set; }
            public string Code { get; set; }
        }

        public class VerifyBody
        {
            public string Phone { get; set; }
            public string Code { get; set; }
        }

        public class UserBody
        {
            public string IIN { get; set; }
            public string Phone { get; set; }
            public string AddittionalPhone { get; set; }
            public string Email { get; set; }
            public string AddittionalEmail { get; set; }
        }

        public class DetailsBody
        {
            public long Id { get; set; }
            public string ApplicantXin { get; set; }
        }

        public class SearchBody
        {
            public string ChildrenIin { get; set; }
            public string LastName { get; set; }
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public DateTime? BirthDate { get; set; }
        }

        public class ByTypeBody
        {
            public long RequestId { get; set; }
            public int FreePlaceType { get; set; }
        }

        public class ExecuteBody
        {
            public long RequestId { get; set; }
            public long FreePlaceId { get; set; }
            public int FreePlaceType { get; set; }
        }

        public class FileBody
        {
            public string Name { get; set; }
            public string MimeType { get; set; }
            public string Content { get; set; }
        }

        public class ChangePrivilegeBody
        {
            public long Id { get; set; }
            public long Privilage { get; set; }
            public FileBody[] Files { get; set; }
        }

        public class CancelBody
        {
            public long FormId { get; set; }
            public string Reason { get; set; }
        }
    }
}
