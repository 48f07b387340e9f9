// Stand-in for the maker's web API (not reachable here): projects and their contributors, kept as files of its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenroFen.WebApi
{
    /// <summary>
    /// Projects (api/v4/projects) are kept as sent, one file per guid in FOLDER/projects, with their
    /// owner and contributors; users in FOLDER/users.json. The caller is the user of the e-mail
    /// address that the sign-in stand-in's access token carries.
    /// </summary>
    public class ProjectStore
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        private readonly object _lock = new object();
        private readonly string _usersFile;
        private readonly string _projectsFolder;
        private readonly SignIn _signIn;
        private List<User> _users;

        public ProjectStore(string dataFolder, SignIn signIn)
        {
            _signIn = signIn;
            _usersFile = Path.Combine(dataFolder, "users.json");
            _projectsFolder = Path.Combine(dataFolder, "projects");
        }

        public class User
        {
            public int IdUser { get; set; }
            public Guid GuidUser { get; set; }
            public string NickName { get; set; }
            public string Email { get; set; }
            /// <summary>The users this one has added as contributors, offered for its other projects.</summary>
            public List<Guid> Contacts { get; set; } = new List<Guid>();
        }

        public class StoredProject
        {
            public Guid Owner { get; set; }
            public List<Guid> Contributors { get; set; } = new List<Guid>();
            public JObject Project { get; set; }
        }

        public void Map(WebApplication app)
        {
            app.MapPost("/api/v4/projects", async (HttpRequest request) =>
            {
                var project = (JObject)await ReadAsync(request);
                return Locked(request, caller =>
                {
                    if (Load((Guid)project["id"]) != null)
                        return Results.Conflict();
                    Save(new StoredProject { Owner = caller.GuidUser, Project = project });
                    return Results.Ok();
                });
            });
            app.MapPut("/api/v4/projects/{guid:guid}", async (HttpRequest request, Guid guid) =>
            {
                var project = (JObject)await ReadAsync(request);
                return Locked(request, caller => Access(guid, caller, false, stored =>
                {
                    stored.Project = project;
                    Save(stored);
                    return Results.Ok();
                }));
            });
            app.MapGet("/api/v4/projects/{guid:guid}", (HttpRequest request, Guid guid) =>
                Locked(request, caller => Access(guid, caller, false, stored => WebApiServer.Json(stored.Project))));
            app.MapGet("/api/v4/projects/{guid:guid}/headers", (HttpRequest request, Guid guid) =>
                Locked(request, caller => Access(guid, caller, false, stored => WebApiServer.Json(Header(stored, caller)))));
            app.MapGet("/api/v4/projects/headers", (HttpRequest request, string countryCode, string languageCode) =>
                Locked(request, caller => WebApiServer.Json(LoadAll()
                    .Where(stored => stored.Owner == caller.GuidUser || stored.Contributors.Contains(caller.GuidUser))
                    .Select(stored => Header(stored, caller))
                    .Where(header => Same(header["DataTwoLetterISOCountryCode"], countryCode) && Same(header["DataTwoLetterISOLanguageCode"], languageCode))
                    .ToList())));
            app.MapDelete("/api/v4/projects/{guid:guid}", (HttpRequest request, Guid guid) =>
                Locked(request, caller => Access(guid, caller, true, stored =>
                {
                    File.Delete(ProjectFile(guid));
                    return Results.NoContent();
                })));

            // role=contributor: the project's contributors; role=undefined: the caller's contacts not in it.
            app.MapGet("/api/v2/projects/{guid:guid}/users", (HttpRequest request, Guid guid, string role) =>
                Locked(request, caller => Access(guid, caller, false, stored => WebApiServer.Json(
                    (role == "undefined" ? caller.Contacts.Except(stored.Contributors).Where(user => user != stored.Owner) : stored.Contributors)
                    .Select(Contributor).ToList()))));
            app.MapPost("/api/v2/users", async (HttpRequest request) =>
            {
                var newContributors = await ReadAsync(request);
                return Locked(request, caller => WebApiServer.Json(newContributors.Select(contributor =>
                {
                    var user = Find((string)contributor["Email"], (string)contributor["NickName"]);
                    if (!caller.Contacts.Contains(user.GuidUser))
                        caller.Contacts.Add(user.GuidUser);
                    return Contributor(user.GuidUser);
                }).ToList()));
            });
            app.MapPost("/api/v2/projects/{guid:guid}/users", async (HttpRequest request, Guid guid) =>
            {
                var users = Guids(await ReadAsync(request));
                return Locked(request, caller => Access(guid, caller, true, stored => Change(stored, users, true)));
            });
            app.MapPost("/api/v2/projects/users", async (HttpRequest request) =>
            {
                var users = Guids(await ReadAsync(request));
                return Locked(request, caller => Owned(caller, stored => Change(stored, users, true)));
            });
            app.MapDelete("/api/v2/projects/{guid:guid}/users", async (HttpRequest request, Guid guid) =>
            {
                var users = Guids(await ReadAsync(request));
                return Locked(request, caller => Access(guid, caller, true, stored => Change(stored, users, false)));
            });
            app.MapDelete("/api/v2/projects/users", async (HttpRequest request) =>
            {
                var users = Guids(await ReadAsync(request));
                return Locked(request, caller => Owned(caller, stored => Change(stored, users, false)));
            });
            // The new owner must be a contributor; the former owner stays on as one.
            app.MapPost("/api/v2/projects/{guid:guid}/users/{user:guid}", (HttpRequest request, Guid guid, Guid user) =>
                Locked(request, caller => Access(guid, caller, true, stored =>
                {
                    if (!stored.Contributors.Remove(user))
                        return Results.NotFound();
                    stored.Contributors.Add(stored.Owner);
                    stored.Owner = user;
                    Save(stored);
                    return Results.Ok();
                })));
        }

        private static async Task<JToken> ReadAsync(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
                return JsonConvert.DeserializeObject<JToken>(await reader.ReadToEndAsync(), Settings);
        }

        private static List<Guid> Guids(JToken contributors) => contributors.Select(contributor => (Guid)contributor["GuidUser"]).ToList();

        private static bool Same(JToken value, string code) => string.Equals((string)value, code, StringComparison.OrdinalIgnoreCase);

        /// <summary>Runs one call for the caller named by the bearer token, with the users loaded and then saved.</summary>
        private IResult Locked(HttpRequest request, Func<User, IResult> call)
        {
            var signedIn = _signIn.User(request);
            if (signedIn == null)
                return Results.Unauthorized();

            lock (_lock)
            {
                _users = File.Exists(_usersFile) ? JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(_usersFile)) : new List<User>();
                var result = call(Find((string)signedIn["email"], null));
                File.WriteAllText(_usersFile, JsonConvert.SerializeObject(_users, Formatting.Indented));
                return result;
            }
        }

        private IResult Access(Guid guid, User caller, bool ownerOnly, Func<StoredProject, IResult> call)
        {
            var stored = Load(guid);
            if (stored == null)
                return Results.NotFound();
            if (stored.Owner != caller.GuidUser && (ownerOnly || !stored.Contributors.Contains(caller.GuidUser)))
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            return call(stored);
        }

        private IResult Owned(User caller, Func<StoredProject, IResult> call)
        {
            foreach (var stored in LoadAll().Where(stored => stored.Owner == caller.GuidUser))
                call(stored);
            return Results.Ok();
        }

        private IResult Change(StoredProject stored, List<Guid> users, bool add)
        {
            stored.Contributors.RemoveAll(users.Contains);
            if (add)
                stored.Contributors.AddRange(users.Where(user => user != stored.Owner && _users.Any(known => known.GuidUser == user)));
            Save(stored);
            return Results.Ok();
        }

        /// <summary>The user of this e-mail address, created when it is not known yet.</summary>
        private User Find(string email, string nickName)
        {
            var user = _users.FirstOrDefault(known => string.Equals(known.Email, email, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                user = new User { IdUser = _users.Count + 1, GuidUser = Guid.NewGuid(), Email = email };
                _users.Add(user);
            }

            user.NickName ??= nickName;
            return user;
        }

        private User Find(Guid guid) => _users.First(user => user.GuidUser == guid);

        private object Contributor(Guid guid)
        {
            var user = Find(guid);
            return new { user.IdUser, user.GuidUser, user.NickName, user.Email };
        }

        /// <summary>The header the app reads, computed from the stored project for the caller.</summary>
        private JObject Header(StoredProject stored, User caller)
        {
            var parameters = stored.Project["ProjectParameters"];
            return new JObject
            {
                ["id"] = stored.Project["id"],
                ["Name"] = stored.Project["Name"],
                ["ModificationDate"] = stored.Project["ModificationDate"],
                ["CloudVersion"] = stored.Project["CloudVersion"],
                ["DataTwoLetterISOLanguageCode"] = parameters?["DataTwoLetterISOLanguageCode"],
                ["DataTwoLetterISOCountryCode"] = parameters?["DataTwoLetterISOCountryCode"],
                ["IsOwner"] = stored.Owner == caller.GuidUser,
                ["GuidOwner"] = stored.Owner,
                ["OwnerEmail"] = stored.Owner == caller.GuidUser ? null : Find(stored.Owner).Email,
                ["ContributorCount"] = stored.Contributors.Count
            };
        }

        private string ProjectFile(Guid guid) => Path.Combine(_projectsFolder, guid + ".json");

        private StoredProject Load(Guid guid) => Read(ProjectFile(guid));

        private IEnumerable<StoredProject> LoadAll() =>
            Directory.Exists(_projectsFolder) ? Directory.GetFiles(_projectsFolder, "*.json").Select(Read).ToList() : new List<StoredProject>();

        private static StoredProject Read(string file) =>
            File.Exists(file) ? JsonConvert.DeserializeObject<StoredProject>(File.ReadAllText(file), Settings) : null;

        private void Save(StoredProject stored)
        {
            Directory.CreateDirectory(_projectsFolder);
            File.WriteAllText(ProjectFile((Guid)stored.Project["id"]), JsonConvert.SerializeObject(stored));
        }
    }
}
