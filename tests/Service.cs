using System.Globalization;
using System.Text.Json;
using MySqlConnector;
using Xunit;

namespace BackendTests;

/// <summary>
/// Posts form fields to the running service as its clients do and reads the JSON it writes; reaches
/// the service's MariaDB for the content rows that no web method writes.
/// </summary>
public static class Service
{
    public const string ZenritixKey = "R/CzT5lWuRNPFKawUw5U3w==";
    public const string ApomindKey = "Z511Y7TE7Cw7KJ8R/pFxpg==";

    private const string Connection = "Server=127.0.0.1;Port=3307;Database=backend;User ID=backend;Password=backend;";
    private static readonly HttpClient Http = new()
    {
        BaseAddress = new Uri("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("WEB_PORT") ?? "8080") + "/"),
        Timeout = TimeSpan.FromMinutes(3),
    };

    /// <summary>Calls a ZenritixData.asmx method with the right AuthKey.</summary>
    public static JsonElement Call(string method, params (string Name, object Value)[] fields) =>
        Post("ZenritixData.asmx", method, [("AuthKey", ZenritixKey), .. fields]);

    /// <summary>Calls an ApomindData.asmx method with the right AuthKey.</summary>
    public static JsonElement CallApomind(string method, params (string Name, object Value)[] fields) =>
        Post("ApomindData.asmx", method, [("AuthKey", ApomindKey), .. fields]);

    public static JsonElement Post(string service, string method, (string Name, object Value)[] fields)
    {
        var form = new FormUrlEncodedContent(fields.Select(f =>
            new KeyValuePair<string, string>(f.Name, Convert.ToString(f.Value, CultureInfo.InvariantCulture) ?? "")));
        using var response = Http.PostAsync(service + "/" + method, form).Result;
        string body = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, body);
        return JsonDocument.Parse(body).RootElement.Clone();
    }

    /// <summary>Runs one statement with @p0, @p1 … and answers the id it inserted.</summary>
    public static long Sql(string sql, params object[] values) => Run(sql, values, c => { c.ExecuteNonQuery(); return c.LastInsertedId; });

    /// <summary>Runs one query with @p0, @p1 … and answers its first value.</summary>
    public static object? Scalar(string sql, params object[] values) => Run(sql, values, c => c.ExecuteScalar());

    private static T Run<T>(string sql, object[] values, Func<MySqlCommand, T> run)
    {
        using var connection = new MySqlConnection(Connection);
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        for (int i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue("@p" + i, values[i]);
        return run(command);
    }

    /// <summary>Signs a new user up through InsertUser and answers the user object.</summary>
    public static JsonElement NewUser(string? name = null, string password = "secret")
    {
        name ??= Unique("user");
        return Data(Call("InsertUser", ("UserName", name), ("EmailId", name + "@mail.example"), ("Password", password),
            ("AcTokenId", "token"), ("BirthDate", "2001-02-03"), ("Gender", 1), ("UserType", 1), ("ReferralCode", ""),
            ("RegisteredBy", 1), ("SocialMediaID", ""), ("ProfilePic", "")));
    }

    public static long Id(JsonElement user) => user.GetProperty("UserId").GetInt64();

    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..10];

    /// <summary>The answer's object, after checking that the answer is no error.</summary>
    public static JsonElement Data(JsonElement answer, string key = "DataConfirm_DataObject")
    {
        Assert.False(answer.GetProperty("IsError").GetBoolean(), answer.ToString());
        return answer.GetProperty(key);
    }

    /// <summary>The bytes of a file that the service wrote under its web root, src/.</summary>
    public static byte[] WebRootFile(string path) => File.ReadAllBytes(WebRootPath(path));

    /// <summary>The full path of a file under the service's web root, src/.</summary>
    public static string WebRootPath(string path)
    {
        var folder = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(folder.FullName, "src", "Web.config")))
            folder = folder.Parent!;
        return Path.Combine(folder.FullName, "src", path);
    }

    /// <summary>Checks that the service left these fields out of a user object that it answered.</summary>
    public static void AssertLeftOut(JsonElement user, params string[] names)
    {
        foreach (string name in names)
            Assert.False(user.TryGetProperty(name, out _), name + " answered in " + user);
    }

    public static void AssertError(JsonElement answer, int number, string error)
    {
        Assert.True(answer.GetProperty("IsError").GetBoolean(), answer.ToString());
        Assert.Equal(number, answer.GetProperty("ErrorNumber").GetInt32());
        Assert.Equal(error, answer.GetProperty("Error").GetString());
    }
}
