/*
 * Exercises the location, FAQ, CMS and contact-us web methods over HTTP. Each test seeds its own
 * rows straight into MariaDB through Sql, calls the method through Call, and matches the JSON it
 * answers against the seeded values. Names carry a Unique suffix, so rows left by earlier runs or
 * by other tests in the shared database are not picked up by the lookups. A method with nothing to
 * answer is expected to send error 999 "No Record found." rather than an empty list.
 */
using System.Text.Json;
using Xunit;
using static BackendTests.Service;

namespace BackendTests;

public class LocationAndContentTests
{
    [Fact]
    public void GetCountryListsTheCountries()
    {
        string name = Unique("Country");
        long id = Sql("INSERT INTO tblCountry (CountryName) VALUES (@p0)", name);

        // GetCountry answers every country in the table, so the test picks its own row by the
        // unique name; Single fails if that name is missing or appears twice.
        var country = Data(Call("GetCountry")).EnumerateArray().Single(c => c.GetProperty("CountryName").GetString() == name);

        // The answer carries the id twice, as CountryId and as DataId, and both must equal the id
        // the insert produced.
        Assert.Equal(id, country.GetProperty("CountryId").GetInt64());
        Assert.Equal(id, country.GetProperty("DataId").GetInt64());
    }

    [Fact]
    public void GetStateListsOnlyThatCountrysStates()
    {
        // Two countries each get one state; the state under the other country is the one GetState
        // must filter out.
        long country = Sql("INSERT INTO tblCountry (CountryName) VALUES (@p0)", Unique("Country"));
        long other = Sql("INSERT INTO tblCountry (CountryName) VALUES (@p0)", Unique("Country"));
        string name = Unique("State");
        long state = Sql("INSERT INTO tblState (CountryId, StateName) VALUES (@p0, @p1)", country, name);
        Sql("INSERT INTO tblState (CountryId, StateName) VALUES (@p0, @p1)", other, Unique("State"));

        var states = Data(Call("GetState", ("CountryId", country))).EnumerateArray().ToList();

        // Two states were inserted, so a single row in the answer shows that GetState filters by
        // CountryId.
        var only = Assert.Single(states);
        Assert.Equal(state, only.GetProperty("StateId").GetInt64());
        Assert.Equal(country, only.GetProperty("CountryId").GetInt64());
        Assert.Equal(name, only.GetProperty("StateName").GetString());
    }

    [Fact]
    public void GetStateOfACountryWithNoStatesAnswersNoRecord()
    {
        long country = Sql("INSERT INTO tblCountry (CountryName) VALUES (@p0)", Unique("Country"));

        // A country without states gets the error answer, not an empty array, so calling Data here
        // would fail.
        AssertError(Call("GetState", ("CountryId", country)), 999, "No Record found.");
    }

    [Fact]
    public void GetCityListsThatStatesCities()
    {
        // The state hangs off CountryId 0 with no seeded country; the test relies only on the
        // StateId link between city and state.
        long state = Sql("INSERT INTO tblState (CountryId, StateName) VALUES (0, @p0)", Unique("State"));
        string name = Unique("City");
        long city = Sql("INSERT INTO tblCity (StateId, CityName) VALUES (@p0, @p1)", state, name);

        // The state was just created, so the one city inserted under it is the only one GetCity
        // can answer.
        var only = Assert.Single(Data(Call("GetCity", ("StateId", state))).EnumerateArray());

        Assert.Equal(city, only.GetProperty("CityId").GetInt64());
        Assert.Equal(state, only.GetProperty("StateId").GetInt64());
        Assert.Equal(name, only.GetProperty("CityName").GetString());
    }

    [Fact]
    public void WrongAuthKeyAnswersTheErrorJson()
    {
        // A key that cannot be decrypted still comes back as HTTP success, which Post asserts,
        // with IsError set and a null data object, so the failure shows only in the JSON body.
        var notDecrypting = Post("ZenritixData.asmx", "GetCountry", [("AuthKey", "not a key")]);
        Assert.True(notDecrypting.GetProperty("IsError").GetBoolean());
        Assert.Equal(JsonValueKind.Null, notDecrypting.GetProperty("DataConfirm_DataObject").ValueKind);

        // A well-formed key that belongs to the other asmx service is refused too, with the same
        // 999 error that the empty-list cases use.
        AssertError(Post("ZenritixData.asmx", "GetCountry", [("AuthKey", ApomindKey)]), 999, "No Record found.");
    }

    [Fact]
    public void GetFAQListsQuestionsAndAnswers()
    {
        string question = Unique("Question");
        long id = Sql("INSERT INTO tblFAQ (Question, Answer) VALUES (@p0, 'An answer')", question);

        // GetFAQ lists every row, so the test finds its row by the FAQId that the insert answered;
        // the fixed answer text is then checked on that row.
        var faq = Data(Call("GetFAQ")).EnumerateArray().Single(f => f.GetProperty("FAQId").GetInt64() == id);

        Assert.Equal(question, faq.GetProperty("Question").GetString());
        Assert.Equal("An answer", faq.GetProperty("Answer").GetString());
    }

    [Theory]
    [InlineData("GetReferandEarns", 1)]
    [InlineData("GetHowToPlay", 2)]
    [InlineData("GetTerms", 3)]
    [InlineData("GetQuizRules", 4)]
    public void CmsPagesAnswerTheirOwnContent(string method, int cmsId)
    {
        // REPLACE overwrites the row with the fixed CMSId, so each run sets that page to fresh
        // content whatever was there before; for example, GetTerms is checked against CMSId 3.
        string content = Unique("Page" + cmsId);
        Sql("REPLACE INTO tblCMS (CMSId, CMSContent) VALUES (@p0, @p1)", cmsId, content);

        var page = Assert.Single(Data(Call(method)).EnumerateArray());

        // The page comes back with CMSId as DataId and the content as DescriptionName.
        Assert.Equal(cmsId, page.GetProperty("DataId").GetInt32());
        Assert.Equal(content, page.GetProperty("DescriptionName").GetString());
    }

    [Fact]
    public void InsertContactUsStoresTheMessageAndAnswersIt()
    {
        string subject = Unique("Subject");

        // The apostrophe and the backslash (the C# literal "\\" is one backslash) must reach the
        // answer and the database unchanged. CurrentUser 1 is expected back as the string "1" in
        // IsCurrentUser.
        var row = Assert.Single(Data(Call("InsertContactUs", ("Name", "O'Brien"), ("EmailId", "ob@mail.example"),
            ("ContactNo", "12345"), ("Subject", subject), ("CurrentUser", 1), ("Message", "It's a \\ test"))).EnumerateArray());

        Assert.Equal("O'Brien", row.GetProperty("Name").GetString());
        Assert.Equal("It's a \\ test", row.GetProperty("Message").GetString());
        Assert.Equal("1", row.GetProperty("IsCurrentUser").GetString());
        // Reading the stored row by its id and the unique subject checks the database copy, not
        // just the echoed answer.
        Assert.Equal("It's a \\ test", Scalar("SELECT Message FROM tblContactUs WHERE ContactUsId = @p0 AND Subject = @p1",
            row.GetProperty("ContactUsId").GetInt64(), subject));
    }
}
