/*
 * Covers the profile methods that store uploaded images, and the education and experience lists.
 * The image tests post base64 bytes, then read the files back from the service's web root through
 * WebRootFile, so they must run on the machine that holds the service's src/ folder. The education
 * and experience methods answer the whole user object. Helpers pull the name lists out of that
 * object, checking that Password is left out.
 */
using System.Text.Json;
using Xunit;
using static BackendTests.Service;

namespace BackendTests;

public class ProfileContentTests
{
    /// <summary>
    /// The bytes are fixed for a given size but differ between sizes, and the cast wraps them mod
    /// 256. For example, Picture(10) starts 10, 17, 24.
    /// </summary>
    private static byte[] Picture(int size) => Enumerable.Range(0, size).Select(i => (byte)(i * 7 + size)).ToArray();

    [Fact]
    public void UserProfilePicUpdateStoresExactlyTheUploadedPicture()
    {
        long id = Id(NewUser());

        // Data reads the user under the "UserProfilePicUpdate" key instead of
        // DataConfirm_DataObject.
        Data(Call("UserProfilePicUpdate", ("UserId", id), ("ProfilePic", Convert.ToBase64String(Picture(900)))), "UserProfilePicUpdate");
        // The second, shorter upload must replace the file completely. If the 900-byte file were
        // only partly overwritten, it would not equal Picture(300).
        var user = Data(Call("UserProfilePicUpdate", ("UserId", id), ("ProfilePic", Convert.ToBase64String(Picture(300)))), "UserProfilePicUpdate");

        Assert.Equal(Picture(300), WebRootFile($"UserProfilePics/{id}.png"));
        Assert.EndsWith($"/UserProfilePics/{id}.png", user.GetProperty("ProfilePic").GetString());
        // The URL answered must be the same one stored in tblUser.
        Assert.Equal(user.GetProperty("ProfilePic").GetString(), Scalar("SELECT ProfilePic FROM tblUser WHERE UserId = @p0", id));
        AssertLeftOut(user, "Password");
    }

    [Fact]
    public void UserProfilePicUpdateThatCannotWriteThePictureClearsOnlyThePicture()
    {
        long id = Id(NewUser());
        // Both image columns are seeded so the test can show which one the failure clears.
        Sql("UPDATE tblUser SET ProfilePic = 'old.png', PancardImage = 'pan.png' WHERE UserId = @p0", id);
        string blocker = WebRootPath($"UserProfilePics/{id}.png");
        // A directory at the picture's file path makes writing the file fail.
        Directory.CreateDirectory(blocker);
        try
        {
            var answer = Call("UserProfilePicUpdate", ("UserId", id), ("ProfilePic", Convert.ToBase64String(Picture(10))));
            Assert.True(answer.GetProperty("IsError").GetBoolean(), answer.ToString());
        }
        finally
        {
            // The finally removes the directory even when the assert fails, so later runs can
            // write the picture. Directory.Delete needs the directory to be empty.
            Directory.Delete(blocker);
        }

        // After the failed write, ProfilePic is cleared to an empty string while PancardImage
        // keeps its value.
        Assert.Equal("", Scalar("SELECT ProfilePic FROM tblUser WHERE UserId = @p0", id));
        Assert.Equal("pan.png", Scalar("SELECT PancardImage FROM tblUser WHERE UserId = @p0", id));
    }

    [Fact]
    public void PANCardverificationInsertStoresTheCardAndItsState()
    {
        long id = Id(NewUser());
        string stateName = Unique("State");
        long state = Sql("INSERT INTO tblState (CountryId, StateName) VALUES (0, @p0)", stateName);
        string pan = Unique("PAN");

        // The name carries an apostrophe, and BirthDate goes in as yyyy-MM-dd and must come back
        // in the same form.
        var user = Data(Call("PANCardverificationInsert", ("UserId", id), ("Name", "Ann O'Neil"), ("StateId", state),
            ("PANNo", pan), ("BirthDate", "1999-09-09"), ("PANCardImage", Convert.ToBase64String(Picture(120)))));

        Assert.Equal("Ann O'Neil", user.GetProperty("PANNoName").GetString());
        Assert.Equal(stateName, user.GetProperty("PANNoStateName").GetString());
        Assert.Equal(pan, user.GetProperty("PANNo").GetString());
        // The PAN image is named after the PAN number rather than the user id, so the unique PAN
        // keeps files from different runs apart.
        Assert.EndsWith($"/UserPANCardImages/{pan}.png", user.GetProperty("PANCardImage").GetString());
        Assert.Equal("1999-09-09", user.GetProperty("BirthDate").GetString());
        Assert.Equal(Picture(120), WebRootFile($"UserPANCardImages/{pan}.png"));
        AssertLeftOut(user, "Password");
    }

    [Fact]
    public void InsertProofKeepsOneRowPerProofAndGetProofAnswersThem()
    {
        long id = Id(NewUser());
        // Before any proof is stored, GetProof answers 999.
        AssertError(Call("GetProof", ("UserId", id)), 999, "No Record found.");

        // The first upload has an empty BackImage. The second call uses the same ProofId and must
        // update that row rather than add one, which Assert.Single checks below.
        Call("InsertProof", ("UserId", id), ("ProofId", 1), ("FrontImage", Convert.ToBase64String(Picture(50))), ("BackImage", ""));
        var proofs = Data(Call("InsertProof", ("UserId", id), ("ProofId", 1), ("FrontImage", Convert.ToBase64String(Picture(40))),
            ("BackImage", Convert.ToBase64String(Picture(60)))));

        var proof = Assert.Single(proofs.EnumerateArray());
        // File names are built from the ProofId and the user id, so ProofId 1 gives
        // Front_1_{id}.png and Back_1_{id}.png.
        Assert.EndsWith($"/UserProofImage/Front/Front_1_{id}.png", proof.GetProperty("FrontImage").GetString());
        Assert.EndsWith($"/UserProofImage/Back/Back_1_{id}.png", proof.GetProperty("BackImage").GetString());
        // A newly stored proof answers Status 0.
        Assert.Equal(0, proof.GetProperty("Status").GetInt32());
        Assert.Equal(Picture(40), WebRootFile($"UserProofImage/Front/Front_1_{id}.png"));
        Assert.Equal(Picture(60), WebRootFile($"UserProofImage/Back/Back_1_{id}.png"));
        // GetProof must answer exactly what InsertProof answered, compared as JSON text.
        Assert.Equal(proofs.ToString(), Data(Call("GetProof", ("UserId", id))).ToString());
    }

    private static string[] Colleges(JsonElement user)
    {
        AssertLeftOut(user, "Password");
        // Names are returned in the order the service lists them, so tests can assert insertion
        // order.
        return user.GetProperty("Education").EnumerateArray().Select(e => e.GetProperty("CollegeName").GetString()!).ToArray();
    }

    private static string[] Companies(JsonElement user)
    {
        AssertLeftOut(user, "Password");
        return user.GetProperty("Experience").EnumerateArray().Select(e => e.GetProperty("CompanyName").GetString()!).ToArray();
    }

    private static JsonElement AddEducation(long user, string college) =>
        Data(Call("AddEducation", ("UserId", user), ("CollegeName", college), ("Degree", "BSc"), ("StartYear", "2010"), ("EndYear", "2013")));

    private static JsonElement AddExperience(long user, string company) =>
        Data(Call("AddExperience", ("UserId", user), ("CompanyName", company), ("Position", "Dev"), ("Location", "Goa"),
            ("StartYear", "2014"), ("EndYear", ""), ("IsCurrent", 1)));

    [Fact]
    public void EducationIsAddedUpdatedAndDeleted()
    {
        long id = Id(NewUser());
        AddEducation(id, "First");
        var user = AddEducation(id, "Second");
        Assert.Equal(["First", "Second"], Colleges(user));
        // The first entry's id is the one updated and then deleted below.
        long first = user.GetProperty("Education")[0].GetProperty("EducationId").GetInt64();

        user = Data(Call("UpdateEducation", ("UserId", id), ("EducationId", first), ("CollegeName", "Renamed"), ("Degree", "MSc"),
            ("StartYear", "2013"), ("EndYear", "2015")));
        Assert.Equal(["Renamed", "Second"], Colleges(user));
        Assert.Equal("MSc", user.GetProperty("Education")[0].GetProperty("Degree").GetString());

        // DeleteEducation takes the id as UserEducationId, while UpdateEducation takes it as
        // EducationId.
        user = Data(Call("DeleteEducation", ("UserId", id), ("UserEducationId", first)));
        Assert.Equal(["Second"], Colleges(user));
    }

    [Fact]
    public void EducationOfAnotherUserIsNotChanged()
    {
        long owner = Id(NewUser());
        long other = Id(NewUser());
        long education = AddEducation(owner, "Owned").GetProperty("Education")[0].GetProperty("EducationId").GetInt64();

        // Another user's update and delete still answer without error, since Data asserts that.
        Data(Call("UpdateEducation", ("UserId", other), ("EducationId", education), ("CollegeName", "Taken"), ("Degree", ""),
            ("StartYear", ""), ("EndYear", "")));
        Data(Call("DeleteEducation", ("UserId", other), ("UserEducationId", education)));

        // Scalar would return null had the row been deleted, so finding "Owned" shows that it
        // survived both the update and the delete.
        Assert.Equal("Owned", Scalar("SELECT CollegeName FROM tblUserEducation WHERE UserEducationId = @p0", education));
    }

    [Fact]
    public void ExperienceIsAddedUpdatedAndDeleted()
    {
        long id = Id(NewUser());
        AddExperience(id, "First");
        var user = AddExperience(id, "Second");
        Assert.Equal(["First", "Second"], Companies(user));
        // IsCurrent comes back as the string "1", not a number.
        Assert.Equal("1", user.GetProperty("Experience")[0].GetProperty("IsCurrent").GetString());
        long first = user.GetProperty("Experience")[0].GetProperty("ExperienceId").GetInt64();

        user = Data(Call("UpdateExperience", ("UserId", id), ("ExperienceId", first), ("CompanyName", "Renamed"), ("Position", "Lead"),
            ("Location", "Goa"), ("StartYear", "2014"), ("EndYear", "2016"), ("IsCurrent", 0)));
        Assert.Equal(["Renamed", "Second"], Companies(user));
        Assert.Equal("0", user.GetProperty("Experience")[0].GetProperty("IsCurrent").GetString());

        // DeleteExperience takes the id as UserExperienceId, while UpdateExperience takes it as
        // ExperienceId.
        user = Data(Call("DeleteExperience", ("UserId", id), ("UserExperienceId", first)));
        Assert.Equal(["Second"], Companies(user));
    }
}
