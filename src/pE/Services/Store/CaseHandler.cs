/*
 * Turns a dictionary of "@"-prefixed parameters into reads and writes over JSON tables kept by an
 * ITableStore. Run takes the handler's lock, picks the branch by the "@Case_" value and turns any
 * exception into out_err, so the caller gets a CaseResult instead of an exception. Every write
 * loads the whole table, edits its JsonObject rows in memory and saves the whole array back. Rows
 * are matched by comparing field text produced by Str. Read results carry copies of rows rather
 * than nodes of a loaded table.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using pE.Services.AppState;
using pE.Services.SqlClient;

namespace pE.Services.Store;

/// <summary>
/// Where the handler's tables are kept: the browser's IndexedDB on the device, a folder of files
/// on the cloud stand-in. A table is a JSON array of rows whose fields are named as the models'.
/// </summary>
public interface ITableStore
{
    /// <summary>
    /// Returns the whole table; the handler edits this array in place and passes the same array to
    /// SaveTable, so every write rewrites the entire table.
    /// </summary>
    Task<JsonArray> LoadTable(string table);
    /// <summary>
    /// Stores the complete row list in place of the old one; RemoveWhere calls it even when no row
    /// matched.
    /// </summary>
    Task SaveTable(string table, JsonArray rows);
}

/// <summary>
/// Result of one "@Case_" request: the scalar part and, for reads, the rows.
/// </summary>
public class CaseResult : ScalarModel
{
    /// <summary>
    /// Set by the cases that return row lists; the others leave it null and answer through
    /// out_value_str and out_value_bool.
    /// </summary>
    public JsonArray? rows { get; set; }
}

/// <summary>
/// Executes the "@Case_" requests of IDamBase against the tables Todo, Tasks, AuthUsersTodo,
/// SharingUsers and AuthUsers. The device store and the cloud stand-in run the same handler.
/// </summary>
public class CaseHandler(ITableStore store)
{
    /// <summary>
    /// Lets one request run at a time per handler: the cases load, edit and save whole tables, and
    /// two interleaved requests would each save their own copy and drop the other's change.
    /// </summary>
    private readonly SemaphoreSlim _lock = new(1, 1);

    public async Task<CaseResult> Run(Dictionary<string, string> p)
    {
        await _lock.WaitAsync();
        try
        {
            return await RunCase(p.GetValueOrDefault("@Case_") ?? string.Empty, p);
        }
        catch (Exception ex)
        {
            return new CaseResult { out_err = ex.Message };
        }
        finally
        {
            // Released in finally, so a failing case does not block every later request.
            _lock.Release();
        }
    }

    private async Task<CaseResult> RunCase(string c, Dictionary<string, string> p)
    {
        // An absent or null parameter reads as "", so the checks below treat missing and empty
        // alike.
        string P(string key) => p.GetValueOrDefault(key) ?? string.Empty;
        // The acting user's UnixTS: owner of new to-dos and the side matched in the sharing cases.
        string user = P("@AuthUsers_UnixTS");
        switch (c)
        {
            // Upsert by @UnixTS. A new row gets the next ID and the acting user as owner; an
            // existing row keeps both, and only its content fields are overwritten.
            case "Save>>Todo":
                {
                    var todos = await store.LoadTable("Todo");
                    var row = Find(todos, "UnixTS", P("@UnixTS"));
                    if (row == null)
                    {
                        row = new JsonObject { ["ID"] = NextId(todos), ["UnixTS"] = P("@UnixTS"), ["AuthUsers_UnixTS"] = user };
                        todos.Add(row);
                    }
                    row["DisplayName"] = P("@DisplayName");
                    // Flags are stored as JSON booleans: only "1" gives true, so "true", "0" or a
                    // missing value all give false.
                    row["IsChecked"] = P("@IsChecked") == "1";
                    row["Tasks"] = P("@Tasks");
                    row["IsNotifyActivated"] = P("@IsNotifyActivated") == "1";
                    row["RecordDateTimeUnix"] = Long(P("@RecordDateTimeUnix"));
                    row["CategoryColor"] = P("@CategoryColor");
                    // A sent @LastUpdateUnixTS is kept as sent, and even an empty or unparsable
                    // one stops the stamping and stores 0; without the key the current UTC time in
                    // milliseconds is used.
                    row["LastUpdateUnixTS"] = p.ContainsKey("@LastUpdateUnixTS") ? Long(P("@LastUpdateUnixTS")) : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    await store.SaveTable("Todo", todos);
                    if (!string.IsNullOrEmpty(P("@SharingUsersUnixTS")))
                    {
                        await SaveSharing(P("@UnixTS"), P("@SharingUsersUnixTS"));
                    }
                    return new CaseResult { out_value_str = P("@UnixTS"), out_value_bool = true };
                }
            // Removes the to-do and its AuthUsersTodo shares in two separate load-save rounds; its
            // Tasks rows stay, and DeleteByTodo>>Tasks removes those.
            case "Delete>>Todo":
                await RemoveWhere("Todo", r => Str(r, "UnixTS") == P("@UnixTS"));
                await RemoveWhere("AuthUsersTodo", r => Str(r, "Todo_UnixTS") == P("@UnixTS"));
                return new CaseResult { out_value_bool = true };
            case "UpdateIsChecked>>Todo":
            case "UpdateIsChecked>>Tasks":
                {
                    // The table is chosen by the case's suffix; in both tables the row is found by
                    // UnixTS.
                    string table = c.EndsWith("Todo") ? "Todo" : "Tasks";
                    var rows = await store.LoadTable(table);
                    var row = Find(rows, "UnixTS", P("@UnixTS"));
                    // A store without the row changes nothing and is no error: with storage both
                    // the other store may hold it.
                    if (row == null) { return new CaseResult(); }
                    row["IsChecked"] = P("@IsChecked") == "1";
                    // Unlike the Save cases, the stamp here is always the current time.
                    row["LastUpdateUnixTS"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    await store.SaveTable(table, rows);
                    return new CaseResult { out_value_bool = true };
                }
            case "ExistsTodo>>Todo":
                return new CaseResult { out_value_bool = Find(await store.LoadTable("Todo"), "UnixTS", P("@UnixTS")) != null };
            case "ExistsTodoTasks>>Tasks":
                // True when at least one task row points at the to-do.
                return new CaseResult { out_value_bool = Rows(await store.LoadTable("Tasks")).Any(r => Str(r, "Todo_UnixTS") == P("@Todo_UnixTS")) };
            case "Select>>Todo":
                // Own and shared to-dos, unfiltered, as copies carrying Int__IsSharingFrom.
                return new CaseResult { rows = ToArray(await VisibleTodos(user)) };
            case "SelectByFilter>>Todo":
                {
                    var all = await VisibleTodos(user);
                    // @SearchFields is a JSON object with optional CategoryColor and SearchFor;
                    // empty means no filter, and text that is not a JSON object throws and ends as
                    // out_err.
                    var search = string.IsNullOrEmpty(P("@SearchFields")) ? new JsonObject() : JsonNode.Parse(P("@SearchFields"))!.AsObject();
                    string category = Str(search, "CategoryColor");
                    string text = Str(search, "SearchFor").Trim();
                    var tasks = await store.LoadTable("Tasks");
                    // Keeps rows whose IsChecked equals @IsChecked ("1" or not), whose colour
                    // matches when one is given, and whose name, Tasks text or any task name
                    // contains the search text ignoring case; highest ID first.
                    var filtered = all.Where(r => (r["IsChecked"]?.GetValue<bool>() ?? false) == (P("@IsChecked") == "1")
                        && (category == string.Empty || Str(r, "CategoryColor") == category)
                        && (text == string.Empty || Contains(Str(r, "DisplayName"), text) || Contains(Str(r, "Tasks"), text)
                            || Rows(tasks).Any(t => Str(t, "Todo_UnixTS") == Str(r, "UnixTS") && Contains(Str(t, "DisplayName"), text))))
                        .OrderByDescending(r => Long(Str(r, "ID"))).ToList();
                    // @TOP limits the rows returned; missing, zero, negative or unparsable means
                    // all. Example: IDs 3, 7 and 5 pass with @TOP 2, so rows 7 and 5 come back,
                    // each with Int__CountFilter 3.
                    int top = int.TryParse(P("@TOP"), out int t) && t > 0 ? t : int.MaxValue;
                    // Editing r is safe: VisibleTodos returned copies, so the stored table stays
                    // untouched.
                    foreach (var r in filtered)
                    {
                        // Counts are taken before the @TOP cut, so the list knows the full number
                        // of matches and of visible to-dos.
                        r["Int__CountFilter"] = filtered.Count;
                        r["Int__CountAll"] = all.Count;
                        // Tasks: the summary of the task rows, which the list loads on expanding.
                        var names = Rows(tasks).Where(x => Str(x, "Todo_UnixTS") == Str(r, "UnixTS")).Select(x => Str(x, "DisplayName")).ToList();
                        r["Int__IsEmpty"] = names.Count == 0;
                        // With task rows present, the stored Tasks text is replaced by their names
                        // joined with ", "; without them it stays as saved.
                        if (names.Count > 0) { r["Tasks"] = string.Join(", ", names); }
                    }
                    return new CaseResult { rows = ToArray(filtered.Take(top)) };
                }
            case "SelectNotifyPending>>Todo":
                {
                    // Here @RecordDateTimeUnix is the reference time to compare with, not a value
                    // to store.
                    long now = Long(P("@RecordDateTimeUnix"));
                    // Reminders still to come: notification on, not checked, due at or after the
                    // reference time. Example: reference 1000 keeps due times 1000 and 1500 and
                    // drops 999.
                    var pending = (await VisibleTodos(user)).Where(r => (r["IsNotifyActivated"]?.GetValue<bool>() ?? false)
                        && !(r["IsChecked"]?.GetValue<bool>() ?? false) && Long(Str(r, "RecordDateTimeUnix")) >= now);
                    return new CaseResult { rows = ToArray(pending) };
                }
            case "SharingInfoByUnixTS>>Todo":
                {
                    var todo = Find(await store.LoadTable("Todo"), "UnixTS", P("@UnixTS"));
                    if (todo == null) { return new CaseResult { out_err = "no_result" }; }
                    var names = Rows(await store.LoadTable("Tasks")).Where(t => Str(t, "Todo_UnixTS") == P("@UnixTS")).Select(t => Str(t, "DisplayName")).ToList();
                    // Example: to-do "Trip" with tasks Tickets and Bag gives "Trip: Tickets, Bag";
                    // without task rows the saved Tasks text follows the colon.
                    string text = names.Count > 0 ? string.Join(", ", names) : Str(todo, "Tasks");
                    return new CaseResult { out_value_str = $"{Str(todo, "DisplayName")}: {text}" };
                }
            case "Select>>Tasks":
                {
                    // Lowest ID first, the reverse of the to-do list order.
                    var rows = Rows(await store.LoadTable("Tasks")).Where(t => Str(t, "Todo_UnixTS") == P("@Todo_UnixTS"))
                        .OrderBy(r => Long(Str(r, "ID")));
                    return new CaseResult { rows = ToArray(rows) };
                }
            case "Save>>Tasks":
                {
                    var tasks = await store.LoadTable("Tasks");
                    // Upsert by @UnixTS as for to-dos, but here the parent to-do and the owner are
                    // overwritten on every save, so a save can move a task to another to-do.
                    var row = Find(tasks, "UnixTS", P("@UnixTS"));
                    if (row == null)
                    {
                        row = new JsonObject { ["ID"] = NextId(tasks), ["UnixTS"] = P("@UnixTS") };
                        tasks.Add(row);
                    }
                    row["Todo_UnixTS"] = P("@Todo_UnixTS");
                    row["AuthUsers_UnixTS"] = user;
                    row["DisplayName"] = P("@DisplayName");
                    row["IsChecked"] = P("@IsChecked") == "1";
                    row["imgJpeg"] = P("@imgJpeg");
                    row["imgJpegThumbnail"] = P("@imgJpegThumbnail");
                    row["LastUpdateUnixTS"] = p.ContainsKey("@LastUpdateUnixTS") ? Long(P("@LastUpdateUnixTS")) : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    await store.SaveTable("Tasks", tasks);
                    return new CaseResult { out_value_str = P("@UnixTS"), out_value_bool = true };
                }
            case "Delete>>Tasks":
                await RemoveWhere("Tasks", r => Str(r, "UnixTS") == P("@UnixTS"));
                return new CaseResult { out_value_bool = true };
            // Removes every task of a to-do; a to-do without tasks still reports success.
            case "DeleteByTodo>>Tasks":
                await RemoveWhere("Tasks", r => Str(r, "Todo_UnixTS") == P("@Todo_UnixTS"));
                return new CaseResult { out_value_bool = true };
            case "SelectImgJpeg>>Tasks":
                {
                    var task = Find(await store.LoadTable("Tasks"), "UnixTS", P("@UnixTS"));
                    // A missing task gives "no_result"; a task without an image gives "" with no
                    // error.
                    return task == null ? new CaseResult { out_err = "no_result" } : new CaseResult { out_value_str = Str(task, "imgJpeg") };
                }
            case "Select>>SharingUsers":
                {
                    // Entries with the user on either side; each copy names the other side as
                    // partner.
                    var users = await store.LoadTable("AuthUsers");
                    var rows = Rows(await store.LoadTable("SharingUsers"))
                        .Where(s => Str(s, "AuthUsers_UnixTS") == user || Str(s, "AuthUsers_ShareTo_UnixTS") == user)
                        .Select(s =>
                        {
                            var r = s.DeepClone().AsObject();
                            string partner = Str(r, "AuthUsers_UnixTS") == user ? Str(r, "AuthUsers_ShareTo_UnixTS") : Str(r, "AuthUsers_UnixTS");
                            var partnerRow = Find(users, "UnixTS", partner);
                            r["Int__AuthUsers_UnixTS"] = partner;
                            // A partner without an AuthUsers row in this store shows its UnixTS as
                            // alias and no picture.
                            r["Int__Alias"] = partnerRow == null ? partner : Str(partnerRow, "Alias");
                            r["Int__AliasImgJpegThumbnail"] = partnerRow == null ? string.Empty : Str(partnerRow, "AliasImgJpegThumbnail");
                            return r;
                        });
                    return new CaseResult { rows = ToArray(rows) };
                }
            case "SelectByAlias>>AuthUsers":
                {
                    // Only the alias and its picture go out; the found user's UnixTS does not.
                    var (found, err) = FindByAlias(await store.LoadTable("AuthUsers"), P("@Alias"), user);
                    return found == null ? new CaseResult { out_err = err }
                        : new CaseResult { rows = new JsonArray(new JsonObject { ["Alias"] = Str(found, "Alias"), ["AliasImgJpegThumbnail"] = Str(found, "AliasImgJpegThumbnail") }) };
                }
            case "Save>>SharingUsers":
                {
                    // A sharing request to the user with the alias; one entry at most between two users.
                    var (found, err) = FindByAlias(await store.LoadTable("AuthUsers"), P("@Alias"), user);
                    if (found == null) { return new CaseResult { out_err = err }; }
                    string partner = Str(found, "UnixTS");
                    var entries = await store.LoadTable("SharingUsers");
                    // IsBetween matches in either direction, so an entry from B to A also blocks a
                    // new request from A to B.
                    if (Rows(entries).Any(r => IsBetween(r, user, partner, "AuthUsers_UnixTS", "AuthUsers_ShareTo_UnixTS")))
                    {
                        return new CaseResult { out_err = "record_exists_no_adding" };
                    }
                    // The new entry's key is the caller's @UnixTS, and it starts as Requested.
                    entries.Add(new JsonObject { ["UnixTS"] = P("@UnixTS"), ["AuthUsers_UnixTS"] = user, ["AuthUsers_ShareTo_UnixTS"] = partner, ["SharingStatus"] = (int)SHARING_STATUS.Requested });
                    await store.SaveTable("SharingUsers", entries);
                    return new CaseResult { out_value_str = P("@UnixTS"), out_value_bool = true };
                }
            case "UpdateSharingStatus>>SharingUsers":
                {
                    // Only the user the request went to answers it.
                    var entries = await store.LoadTable("SharingUsers");
                    // The entry must have the key and name the acting user as recipient; for the
                    // sender it gives "no_result".
                    var entry = Rows(entries).FirstOrDefault(r => Str(r, "UnixTS") == P("@UnixTS") && Str(r, "AuthUsers_ShareTo_UnixTS") == user);
                    if (entry == null) { return new CaseResult { out_err = "no_result" }; }
                    // A non-numeric @SharingStatus throws here, before anything is saved.
                    entry["SharingStatus"] = int.Parse(P("@SharingStatus"));
                    await store.SaveTable("SharingUsers", entries);
                    return new CaseResult { out_value_bool = true };
                }
            case "Delete>>SharingUsers":
                {
                    // Either user deletes the entry; the to-dos they shared with each other go with it.
                    var entry = Rows(await store.LoadTable("SharingUsers"))
                        .FirstOrDefault(r => Str(r, "UnixTS") == P("@UnixTS") && (Str(r, "AuthUsers_UnixTS") == user || Str(r, "AuthUsers_ShareTo_UnixTS") == user));
                    if (entry == null) { return new CaseResult { out_err = "no_result" }; }
                    // Both users are read before the entry is removed, for the share cleanup
                    // below.
                    string first = Str(entry, "AuthUsers_UnixTS"), second = Str(entry, "AuthUsers_ShareTo_UnixTS");
                    await RemoveWhere("SharingUsers", r => Str(r, "UnixTS") == P("@UnixTS"));
                    // Removes the to-do shares between the pair in either direction: the share's
                    // recipient and giver must be the two users.
                    await RemoveWhere("AuthUsersTodo", r => IsBetween(r, first, second, "AuthUsers_UnixTS", "AuthUsers_ShareFrom_UnixTS"));
                    return new CaseResult { out_value_bool = true };
                }
            case "Select>>AuthUsersTodo":
                // Deep copies of one to-do's shares; ToArray then adds them without cloning again.
                return new CaseResult { rows = ToArray(Rows(await store.LoadTable("AuthUsersTodo")).Where(r => Str(r, "Todo_UnixTS") == P("@Todo_UnixTS")).Select(r => r.DeepClone().AsObject())) };
            case "Save>>AuthUsersTodo":
                // Nothing ticked or unticked since the panel opened sends no list: nothing changes.
                if (!string.IsNullOrEmpty(P("@SharingUsersUnixTS"))) { await SaveSharing(P("@Todo_UnixTS"), P("@SharingUsersUnixTS")); }
                return new CaseResult { out_value_bool = true };
            case "ExistsEmailHashPasswordHash>>AuthUsers":
                // Both hashes must sit in the same row; a known account with another row's
                // password gives false.
                return new CaseResult
                {
                    out_value_bool = Rows(await store.LoadTable("AuthUsers")).Any(r => Str(r, "EmailHash") == P("@EmailHash") && Str(r, "PasswordHash") == P("@PasswordHash"))
                };
            case "Save>>AuthUsers":
                {
                    // The device's row of a user of this device (the sign-in writes it, to the
                    // device only): hashes as CredentialHash makes them, and the alias.
                    var users = await store.LoadTable("AuthUsers");
                    var row = Find(users, "UnixTS", P("@UnixTS"));
                    if (row == null)
                    {
                        // AuthUsers rows keep no ID; a new row holds just the key until the fields
                        // below are set.
                        row = new JsonObject { ["UnixTS"] = P("@UnixTS") };
                        users.Add(row);
                    }
                    row["EmailHash"] = P("@EmailHash");
                    row["PasswordHash"] = P("@PasswordHash");
                    // The alias is written as sent, without the uniqueness check of
                    // SaveExtend>>AuthUsers, and the picture field keeps its value.
                    row["Alias"] = P("@Alias");
                    await store.SaveTable("AuthUsers", users);
                    return new CaseResult { out_value_str = P("@UnixTS"), out_value_bool = true };
                }
            case "SelectExtend>>AuthUsers":
                {
                    // Public fields only: the hashes stay out of the result.
                    var rows = Rows(await store.LoadTable("AuthUsers")).Where(r => Str(r, "UnixTS") == P("@UnixTS"))
                        .Select(r => new JsonObject { ["UnixTS"] = Str(r, "UnixTS"), ["Alias"] = Str(r, "Alias"), ["AliasImgJpegThumbnail"] = Str(r, "AliasImgJpegThumbnail") });
                    return new CaseResult { rows = ToArray(rows) };
                }
            case "SaveExtend>>AuthUsers":
                {
                    // Changes the profile of an existing user only; the alias must be unique.
                    var users = await store.LoadTable("AuthUsers");
                    var row = Find(users, "UnixTS", P("@UnixTS"));
                    if (row == null) { return new CaseResult { out_err = "no_user" }; }
                    string alias = P("@Alias").Trim();
                    // Compared ignoring case with every other row, told apart by reference; an
                    // empty alias skips the check, so several users may have none.
                    if (alias != string.Empty && Rows(users).Any(r => !ReferenceEquals(r, row) && string.Equals(Str(r, "Alias"), alias, StringComparison.OrdinalIgnoreCase)))
                    {
                        return new CaseResult { out_err = "record_exists_no_adding" };
                    }
                    // The trimmed alias is stored, so " Ann " is saved and later compared as
                    // "Ann".
                    row["Alias"] = alias;
                    row["AliasImgJpegThumbnail"] = P("@AliasImgJpegThumbnail");
                    await store.SaveTable("AuthUsers", users);
                    return new CaseResult { out_value_bool = true };
                }
            case "DeleteCloudData":
            case "DeleteAccount":
                {
                    string unixTS = P("@UnixTS");
                    var todos = Rows(await store.LoadTable("Todo")).Where(r => Str(r, "AuthUsers_UnixTS") == unixTS).Select(r => Str(r, "UnixTS")).ToHashSet();
                    await RemoveWhere("Todo", r => todos.Contains(Str(r, "UnixTS")));
                    // Tasks of the user's to-dos and those the user saved under other to-dos;
                    // below, shares of the user's to-dos and those the user received.
                    await RemoveWhere("Tasks", r => todos.Contains(Str(r, "Todo_UnixTS")) || Str(r, "AuthUsers_UnixTS") == unixTS);
                    await RemoveWhere("AuthUsersTodo", r => todos.Contains(Str(r, "Todo_UnixTS")) || Str(r, "AuthUsers_UnixTS") == unixTS);
                    // DeleteCloudData stops here and keeps the user row and the sharing entries;
                    // DeleteAccount also removes every entry with the user on either side, and the
                    // user's row.
                    if (c == "DeleteAccount")
                    {
                        await RemoveWhere("SharingUsers", r => Str(r, "AuthUsers_UnixTS") == unixTS || Str(r, "AuthUsers_ShareTo_UnixTS") == unixTS);
                        await RemoveWhere("AuthUsers", r => Str(r, "UnixTS") == unixTS);
                    }
                    return new CaseResult { out_value_bool = true };
                }
            default:
                // An unknown case is reported as "no_case", not thrown.
                return new CaseResult { out_err = "no_case" };
        }
    }

    /// <summary>
    /// The user's own to-dos and those shared with the user, the latter flagged Int__IsSharingFrom.
    /// </summary>
    private async Task<List<JsonObject>> VisibleTodos(string user)
    {
        // Keys of the to-dos shared to the user, in a HashSet so each to-do row costs one lookup.
        var shared = Rows(await store.LoadTable("AuthUsersTodo")).Where(r => Str(r, "AuthUsers_UnixTS") == user).Select(r => Str(r, "Todo_UnixTS")).ToHashSet();
        return Rows(await store.LoadTable("Todo"))
            .Where(r => Str(r, "AuthUsers_UnixTS") == user || shared.Contains(Str(r, "UnixTS")))
            .Select(r =>
            {
                // A copy, so the added flag and later edits by the cases never reach the stored
                // table.
                var copy = r.DeepClone().AsObject();
                // True for a to-do owned by someone else and reached through a share.
                copy["Int__IsSharingFrom"] = Str(copy, "AuthUsers_UnixTS") != user;
                return copy;
            }).ToList();
    }

    /// <summary>
    /// Applies the JSON list of SharingInfoJsonModel: "1" shares the to-do with the user, "0"
    /// takes the share back.
    /// </summary>
    private async Task SaveSharing(string todoUnixTS, string json)
    {
        var rows = await store.LoadTable("AuthUsersTodo");
        // Each entry first drops an existing share of this to-do to that partner, then re-adds it
        // when IsChecked is "1" (text or number); a repeated save does not add a second row, and
        // "0" only removes.
        foreach (var entry in JsonNode.Parse(json)!.AsArray())
        {
            string partner = Str(entry!.AsObject(), "AuthUsers_UnixTS");
            var existing = Rows(rows).FirstOrDefault(r => Str(r, "Todo_UnixTS") == todoUnixTS && Str(r, "AuthUsers_UnixTS") == partner);
            if (existing != null) { rows.Remove(existing); }
            if (Str(entry.AsObject(), "IsChecked") == "1")
            {
                rows.Add(new JsonObject { ["Todo_UnixTS"] = todoUnixTS, ["AuthUsers_UnixTS"] = partner, ["AuthUsers_ShareFrom_UnixTS"] = Str(entry.AsObject(), "AuthUsers_ShareFrom_UnixTS") });
            }
        }
        // One save for the whole list; an entry that throws midway leaves the table as it was.
        await store.SaveTable("AuthUsersTodo", rows);
    }

    /// <summary>
    /// The user a sharing request goes to, found by the alias set in the profile: nobody with the
    /// alias, or the user himself, is an error.
    /// </summary>
    private static (JsonObject? found, string? err) FindByAlias(JsonArray users, string alias, string user)
    {
        // A blank alias matches nobody; otherwise the first row whose alias equals the trimmed
        // request alias, ignoring case.
        var found = Rows(users).FirstOrDefault(r => alias.Trim() != string.Empty && string.Equals(Str(r, "Alias"), alias.Trim(), StringComparison.OrdinalIgnoreCase));
        // The user's own alias gives "own_alias", so no one can send a request to himself.
        return found == null ? (null, "no_user") : Str(found, "UnixTS") == user ? (null, "own_alias") : (found, null);
    }

    /// <summary>Whether the row's two user fields hold the two users, in either order.</summary>
    private static bool IsBetween(JsonObject row, string first, string second, string field1, string field2) =>
        Str(row, field1) == first && Str(row, field2) == second || Str(row, field1) == second && Str(row, field2) == first;

    /// <summary>
    /// Matches are collected with ToList before removing, since changing the array while
    /// enumerating it throws.
    /// </summary>
    private async Task RemoveWhere(string table, Func<JsonObject, bool> match)
    {
        var rows = await store.LoadTable(table);
        foreach (var r in Rows(rows).Where(match).ToList()) { rows.Remove(r); }
        await store.SaveTable(table, rows);
    }

    /// <summary>
    /// Compares through Str, so numbers match their text and an empty value matches a row without
    /// the field.
    /// </summary>
    private static JsonObject? Find(JsonArray rows, string field, string value) => Rows(rows).FirstOrDefault(r => Str(r, field) == value);

    private static IEnumerable<JsonObject> Rows(JsonArray rows) => rows.Select(r => r!.AsObject());

    /// <summary>
    /// Highest ID plus one, 1 for an empty table; example: IDs 1, 4 and 2 give 5. A non-numeric ID
    /// counts as 0.
    /// </summary>
    private static long NextId(JsonArray rows) => rows.Count == 0 ? 1 : Rows(rows).Max(r => Long(Str(r, "ID"))) + 1;

    /// <summary>
    /// A JsonNode belongs to at most one parent, so rows still inside a loaded table are
    /// deep-cloned and detached copies go in as they are.
    /// </summary>
    private static JsonArray ToArray(IEnumerable<JsonObject> rows) => new(rows.Select(r => r.Parent == null ? r : r.DeepClone()).ToArray());

    private static bool Contains(string value, string text) => value.Contains(text, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Anything that is not a whole number, including "", reads as 0.
    /// </summary>
    private static long Long(string value) => long.TryParse(value, out long l) ? l : 0;

    /// <summary>
    /// A missing field or JSON null gives "", a string gives its raw text, anything else its JSON
    /// text: true gives "true", 5 gives "5".
    /// </summary>
    private static string Str(JsonObject row, string field) => row[field] switch
    {
        null => string.Empty,
        JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
        var n => n.ToJsonString(),
    };
}
