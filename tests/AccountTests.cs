/*
 * Exercises the account methods end to end against a database. Each test makes its own user under
 * a unique name, calls a method by name with named arguments, and checks the answer against the
 * stored rows. Data reads the payload of the answer envelope, and AssertError checks its error
 * number and text. Direct SQL seeds rows and reads columns back with positional @p0 parameters.
 */
using System.Text.Json;
using Xunit;
using static BackendTests.Service;

namespace BackendTests;

public class AccountTests
{
    private static JsonElement SignIn(string name) => Data(Call("GetUser", ("EmailId", name + "@mail.example"), ("Password", "secret")));

    [Fact]
    public void InsertUserSignsUpWithTheEncryptedPassword()
    {
        string name = Unique("user");

        // A password with an apostrophe checks that sign-up copes with a quote inside a text
        // value.
        var user = NewUser(name, "pa'ss");

        Assert.Equal(name, user.GetProperty("UserName").GetString());
        AssertLeftOut(user, "Password");
        Assert.Equal("2001-02-03", user.GetProperty("BirthDate").GetString());
        Assert.Equal("User SignUp Successfully", user.GetProperty("Message").GetString());
        // Reads the raw column: the stored password must differ from the typed text.
        Assert.NotEqual("pa'ss", Scalar("SELECT Password FROM tblUser WHERE UserId = @p0", Id(user)));
    }

    [Fact]
    public void InsertUserRefusesAnEmailThatIsTaken()
    {
        string name = Unique("user");
        NewUser(name);

        // Every InsertUser parameter is sent, even empty ones, and only EmailId repeats the first
        // user's. The different UserName shows the clash is found by email.
        var again = Call("InsertUser", ("UserName", "other"), ("EmailId", name + "@mail.example"), ("Password", "x"),
            ("AcTokenId", ""), ("BirthDate", ""), ("Gender", 0), ("UserType", 0), ("ReferralCode", ""),
            ("RegisteredBy", 0), ("SocialMediaID", ""), ("ProfilePic", ""));

        AssertError(again, 9999, "User is already exists");
        // Besides error 9999, the count of 1 proves no second row was written.
        Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM tblUser WHERE EmailId = @p0", name + "@mail.example"));
    }

    [Fact]
    public void GetUserSignsInWithEducationAndExperience()
    {
        string name = Unique("user");
        long id = Id(NewUser(name, "right"));
        // The rows go straight into the tables, so GetUser must gather them itself.
        Sql("INSERT INTO tblUserEducation (UserId, CollegeName, Degree, StartYear, EndYear) VALUES (@p0, 'College', 'BSc', '2018', '2021')", id);
        Sql("INSERT INTO tblUserExperience (UserId, CompanyName, Location, Position, StartYear, EndYear, IsCurrent) VALUES (@p0, 'Firm', 'Pune', 'Dev', '2021', '', 1)", id);

        var user = Data(Call("GetUser", ("EmailId", name + "@mail.example"), ("Password", "right")));

        Assert.Equal(id, Id(user));
        Assert.Equal("User SignIn Successfully", user.GetProperty("Message").GetString());
        AssertLeftOut(user, "Password");
        Assert.Equal("College", Assert.Single(user.GetProperty("Education").EnumerateArray()).GetProperty("CollegeName").GetString());
        // IsCurrent is stored as the number 1 but answered as the text "1", matching
        // Experience.IsCurrent.
        Assert.Equal("1", Assert.Single(user.GetProperty("Experience").EnumerateArray()).GetProperty("IsCurrent").GetString());
    }

    [Fact]
    public void GetUserWithAWrongPasswordFindsNoRecord()
    {
        string name = Unique("user");
        NewUser(name, "right");

        // A wrong password is not named as such: the answer is error 999, No Record found.
        AssertError(Call("GetUser", ("EmailId", name + "@mail.example"), ("Password", "wrong")), 999, "No Record found.");
    }

    [Fact]
    public void GenerateOTPStoresTheMobileNumberAndASixDigitOTP()
    {
        long id = Id(NewUser());

        var user = Data(Call("GenerateOTP", ("UserId", id), ("MobileNo", "9876543210")));

        Assert.Equal("9876543210", user.GetProperty("MobileNo").GetString());
        // Unlike Password, the OTP is in this answer. It must be six digits and equal what the
        // column now holds.
        Assert.Matches("^[0-9]{6}$", user.GetProperty("OTP").GetString());
        Assert.Equal(user.GetProperty("OTP").GetString(), Scalar("SELECT OTP FROM tblUser WHERE UserId = @p0", id));
        Assert.Equal(0, user.GetProperty("IsOTPVerified").GetInt32());
        AssertLeftOut(user, "Password");
    }

    [Fact]
    public void VerifyOTPAcceptsOnlyTheStoredOTP()
    {
        long id = Id(NewUser());
        string otp = Data(Call("GenerateOTP", ("UserId", id), ("MobileNo", "1234567"))).GetProperty("OTP").GetString()!;
        // Picks a six-digit text sure to differ from the real OTP: 123456, or 654321 when 123456
        // is the OTP.
        string wrong = otp == "123456" ? "654321" : "123456";

        AssertError(Call("VerifyOTP", ("UserId", id), ("OTP", wrong)), 999, "No Record found.");
        // The failed attempt must leave IsOTPVerified at 0 before the right OTP sets it to 1.
        Assert.Equal(0, Convert.ToInt32(Scalar("SELECT IsOTPVerified FROM tblUser WHERE UserId = @p0", id)));

        var user = Data(Call("VerifyOTP", ("UserId", id), ("OTP", otp)));
        Assert.Equal(1, user.GetProperty("IsOTPVerified").GetInt32());
        AssertLeftOut(user, "Password");
    }

    [Fact]
    public void VerifyEmailIdQueuesTheMailWithTheLink()
    {
        long id = Id(NewUser());

        // The answer is a list holding exactly one queued mail.
        var mail = Assert.Single(Data(Call("VerifyEmailId", ("UserId", id), ("EmailId", "to@mail.example"))).EnumerateArray());

        Assert.Equal("to@mail.example", mail.GetProperty("EmailId").GetString());
        Assert.Equal("Zenritix Email Verification", mail.GetProperty("Subject").GetString());
        // The link must carry this user's id closed by a quote, with no @@verifylink@@ placeholder
        // left.
        Assert.Contains("emailverify.aspx?UserId=" + id + "\"", mail.GetProperty("EmailMessage").GetString());
        Assert.DoesNotContain("@@verifylink@@", mail.GetProperty("EmailMessage").GetString());
        Assert.Equal(0, mail.GetProperty("EmailStatus").GetInt32());
        // The row is found by the id from the answer and must still have EmailStatus 0.
        Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM tblEmailSchedule WHERE EmailScheduleId = @p0 AND EmailStatus = 0",
            mail.GetProperty("EmailScheduleId").GetInt64()));
    }

    [Fact]
    public void SetSettingsStoresMusicAndMicrophone()
    {
        string name = Unique("user");
        long id = Id(NewUser(name));

        var settings = Data(Call("SetSettings", ("UserId", id), ("MusicSettings", 1), ("MicrophoneSettings", 2)));

        Assert.Equal(1, settings.GetProperty("MusicSettings").GetInt32());
        Assert.Equal(2, settings.GetProperty("MicrophoneSettings").GetInt32());
        AssertLeftOut(settings, "Password");
        // Checking again after a fresh sign-in catches a method that only echoes its arguments
        // without storing them.
        var user = SignIn(name);
        Assert.Equal(1, user.GetProperty("MusicSettings").GetInt32());
        Assert.Equal(2, user.GetProperty("MicrophoneSettings").GetInt32());
    }

    [Fact]
    public void ChangeProfileSettingsStoresTheRights()
    {
        string name = Unique("user");
        long id = Id(NewUser(name));

        // The request fields map to differently named answer fields: FriendListSettings to
        // FriendsRights, PairListSettings to PairsRights, StatasticsSettings to StasticsRights.
        var rights = Assert.Single(Data(Call("ChangeProfileSettings", ("UserId", id), ("FriendListSettings", 1),
            ("PairListSettings", 2), ("StatasticsSettings", 3))).EnumerateArray());

        Assert.Equal(3, rights.GetProperty("StasticsRights").GetInt32());
        var user = SignIn(name);
        Assert.Equal(1, user.GetProperty("FriendsRights").GetInt32());
        Assert.Equal(2, user.GetProperty("PairsRights").GetInt32());
        Assert.Equal(3, user.GetProperty("StasticsRights").GetInt32());
    }

    [Fact]
    public void UpdateOnlineStatusStoresTheStatus()
    {
        string name = Unique("user");
        long id = Id(NewUser(name));

        Assert.Equal(1, Data(Call("UpdateOnlineStatus", ("UserId", id), ("OnlineStatus", 1))).GetProperty("OnlineStatus").GetInt32());

        var user = SignIn(name);
        Assert.Equal(1, user.GetProperty("OnlineStatus").GetInt32());
    }

    [Fact]
    public void GetWalletBalanceAnswersTheThreeAmounts()
    {
        long id = Id(NewUser());
        // Three different amounts expose a swapped column, and the .25 shows the cents survive.
        Sql("UPDATE tblUser SET WalletAmount = 30.25, DepositAmount = 20, WinningAmount = 10.25 WHERE UserId = @p0", id);

        var wallet = Assert.Single(Data(Call("GetWalletBalance", ("UserId", id))).EnumerateArray());

        Assert.Equal(30.25m, wallet.GetProperty("WalletAmount").GetDecimal());
        Assert.Equal(20m, wallet.GetProperty("DepositAmount").GetDecimal());
        Assert.Equal(10.25m, wallet.GetProperty("WinningAmount").GetDecimal());
    }

    [Fact]
    public void IndividualEntryFeeTakesTheFeeOffTheWallet()
    {
        long id = Id(NewUser());
        Sql("UPDATE tblUser SET WalletAmount = 50 WHERE UserId = @p0", id);

        // A balance of 50 less a fee of 12.5 gives 37.5, checked in the answer and in the column.
        var user = Data(Call("Individual_EntryFee", ("UserId", id), ("CashAmount", 12.5m)));

        Assert.Equal(37.5m, user.GetProperty("WalletAmount").GetDecimal());
        AssertLeftOut(user, "Password");
        Assert.Equal(37.5m, Convert.ToDecimal(Scalar("SELECT WalletAmount FROM tblUser WHERE UserId = @p0", id)));
    }

    [Fact]
    public void IndividualEntryFeeRefusesMoreThanTheWalletHolds()
    {
        long id = Id(NewUser());
        Sql("UPDATE tblUser SET WalletAmount = 5 WHERE UserId = @p0", id);

        // A fee of 6 against a balance of 5 must be refused with error 1001 and leave the balance
        // at 5.
        var refused = Call("Individual_EntryFee", ("UserId", id), ("CashAmount", 6));

        Assert.True(refused.GetProperty("IsError").GetBoolean());
        Assert.Equal(1001, refused.GetProperty("ErrorNumber").GetInt32());
        Assert.Equal("Wallet amount is less than the entry fee", refused.GetProperty("Error").GetString());
        Assert.Equal(5m, Convert.ToDecimal(Scalar("SELECT WalletAmount FROM tblUser WHERE UserId = @p0", id)));
    }
}
