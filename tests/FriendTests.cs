/*
 * Exercises the friend methods between users made in each test: sending, listing, accepting,
 * rejecting and removing requests, the daily limit, search, a random pick and the profile view.
 * Requests go out through CallApomind, the rest through Call. Each test checks the other side's id
 * and the request status. An empty list comes back as a null data object, not an empty array.
 */
using System.Text.Json;
using Xunit;
using static BackendTests.Service;

namespace BackendTests;

public class FriendTests
{
    private static JsonElement Send(long from, long to) => CallApomind("SendUserFriendRequest", ("UserId", from), ("UserFriendId", to));

    /// <summary>
    /// The receiver accepts with RequestStatus 1, so from and to end up friends.
    /// </summary>
    private static void Befriend(long from, long to)
    {
        Data(Send(from, to));
        Data(Call("AcceptUserFriendRequest", ("UserId", to), ("UserFriendId", from), ("RequestStatus", 1)));
    }

    private static long[] Ids(JsonElement list) => list.EnumerateArray().Select(Id).ToArray();

    [Fact]
    public void ARequestIsSentSeenAcceptedAndListedOnBothSides()
    {
        long sender = Id(NewUser());
        long receiver = Id(NewUser());

        var profile = Data(Send(sender, receiver));
        Assert.Equal(receiver, Id(profile));
        // RequestStatus is 2 right after sending and becomes 1 once the request is accepted.
        Assert.Equal(2, profile.GetProperty("RequestStatus").GetInt32());
        AssertLeftOut(profile, "Password", "OTP");

        // Only the receiver sees the pending request; for the sender both lists are still empty.
        var waiting = Assert.Single(Data(Call("GetRequestedUser", ("UserId", receiver))).EnumerateArray());
        Assert.Equal(sender, Id(waiting));
        AssertLeftOut(waiting, "Password", "OTP");
        Assert.Equal(JsonValueKind.Null, Call("GetRequestedUser", ("UserId", sender)).GetProperty("DataConfirm_DataObject").ValueKind);
        Assert.Equal(JsonValueKind.Null, Call("GetUserFriend", ("UserId", sender)).GetProperty("DataConfirm_DataObject").ValueKind);

        var accepted = Data(Call("AcceptUserFriendRequest", ("UserId", receiver), ("UserFriendId", sender), ("RequestStatus", 1)));
        Assert.Equal(1, accepted.GetProperty("RequestStatus").GetInt32());
        AssertLeftOut(accepted, "Password", "OTP");

        // After acceptance each side lists the other, and the receiver's single entry carries
        // FriendsCount 1.
        Assert.Equal([receiver], Ids(Data(Call("GetUserFriend", ("UserId", sender)))));
        var friend = Assert.Single(Data(Call("GetUserFriend", ("UserId", receiver))).EnumerateArray());
        Assert.Equal(sender, Id(friend));
        Assert.Equal(1, friend.GetProperty("FriendsCount").GetInt32());
        AssertLeftOut(friend, "Password", "OTP");
    }

    [Fact]
    public void ARejectedRequestIsDeleted()
    {
        long sender = Id(NewUser());
        long receiver = Id(NewUser());
        Data(Send(sender, receiver));

        Data(Call("AcceptUserFriendRequest", ("UserId", receiver), ("UserFriendId", sender), ("RequestStatus", 0)));

        // RequestStatus 0 deletes the request row, so sending again must succeed instead of
        // hitting the already-exists error.
        Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM tblUserFriend WHERE UserId = @p0 AND UserFriendId = @p1", sender, receiver));
        Data(Send(sender, receiver));
    }

    [Fact]
    public void UnFriendRequestRemovesTheFriendAndAnswersTheirProfile()
    {
        long user = Id(NewUser());
        string name = Unique("friend");
        long friend = Id(NewUser(name));
        // Here friend is the sender and user accepts; user then does the unfriending.
        Befriend(friend, user);

        var former = Data(Call("UnFriendRequest", ("UserId", user), ("UserFriendId", friend)));

        // The answer is the former friend's profile, with both ids set from the call.
        Assert.Equal(friend, former.GetProperty("UserFriendId").GetInt64());
        Assert.Equal(user, former.GetProperty("UserId").GetInt64());
        Assert.Equal(name, former.GetProperty("UserName").GetString());
        AssertLeftOut(former, "Password", "OTP");
        Assert.Equal(JsonValueKind.Null, Call("GetUserFriend", ("UserId", user)).GetProperty("DataConfirm_DataObject").ValueKind);
    }

    [Fact]
    public void ARequestBetweenLinkedUsersIsRefusedEitherWay()
    {
        long sender = Id(NewUser());
        long receiver = Id(NewUser());
        Data(Send(sender, receiver));

        // A pending request blocks a new one in both directions, with error 9999.
        AssertError(Send(sender, receiver), 9999, "Friend is already exists");
        AssertError(Send(receiver, sender), 9999, "Friend is already exists");
    }

    [Fact]
    public void RequestsBeyondTheDailyLimitAreRefused()
    {
        long sender = Id(NewUser());
        // The limit comes from the configuration table. The test sends exactly that many requests
        // to fresh users and expects the next to be refused with the limit in the text.
        int limit = Convert.ToInt32(Scalar("SELECT DailyFriendRequest FROM tblAppConfiguration"));
        for (int i = 0; i < limit; i++)
            Data(Send(sender, Id(NewUser())));

        AssertError(Send(sender, Id(NewUser())), 9999, "Daily Friend Request Limit Is " + limit);
    }

    [Fact]
    public void SearchFriendFindsNamesStartingWithTheTextIncludingNonAscii()
    {
        long caller = Id(NewUser());
        // The stem holds a non-ASCII letter. The name ending in é must match, and the name with x
        // before the stem must not, so the search is by prefix.
        string stem = Unique("Zoë");
        long found = Id(NewUser(stem + "é"));
        NewUser("x" + stem);
        Data(Send(caller, found));

        var match = Assert.Single(Data(Call("SearchFriend", ("UserId", caller), ("SearchText", stem))).EnumerateArray());

        Assert.Equal(found, Id(match));
        Assert.Equal(stem + "é", match.GetProperty("UserName").GetString());
        // The caller already has a pending request to the match, so RequestStatus is 2.
        Assert.Equal(2, match.GetProperty("RequestStatus").GetInt32());
        AssertLeftOut(match, "Password", "OTP");
        // From the found user, the only name starting with the stem is its own, so the null answer
        // shows the searcher is left out of its own results.
        Assert.Equal(JsonValueKind.Null, Call("SearchFriend", ("UserId", found), ("SearchText", stem)).GetProperty("DataConfirm_DataObject").ValueKind);
    }

    [Fact]
    public void GetRandomUserNeverAnswersTheCaller()
    {
        long caller = Id(NewUser());
        NewUser();
        // Users with an empty OTP get one stored, so the empty OTP in each answer shows
        // GetRandomUser blanks the field rather than passing the column on.
        Sql("UPDATE tblUser SET OTP = '135790' WHERE IFNULL(OTP, '') = ''");

        // The pick is random, so five tries each must land on someone other than the caller.
        for (int i = 0; i < 5; i++)
        {
            var user = Data(Call("GetRandomUser", ("UserId", caller)));
            Assert.NotEqual(caller, Id(user));
            AssertLeftOut(user, "Password");
            Assert.Equal("", user.GetProperty("OTP").GetString());
        }
    }

    [Fact]
    public void GetProfileCountsMutualFriendsAndShowsTheLink()
    {
        long viewer = Id(NewUser());
        long viewed = Id(NewUser());
        long common = Id(NewUser());
        Befriend(viewer, common);
        Befriend(common, viewed);

        // viewer and viewed share one friend, common, so MutualCount is 1; while the two are not
        // linked, FriendFlag and RequestStatus are 0.
        var profile = Data(Call("GetProfile", ("UserId", viewer), ("UserFriendId", viewed)));
        Assert.Equal(viewed, Id(profile));
        Assert.Equal(1, profile.GetProperty("MutualCount").GetInt32());
        AssertLeftOut(profile, "Password", "OTP");
        Assert.Equal(0, profile.GetProperty("FriendFlag").GetInt32());
        Assert.Equal(0, profile.GetProperty("RequestStatus").GetInt32());

        Befriend(viewed, viewer);
        profile = Data(Call("GetProfile", ("UserId", viewer), ("UserFriendId", viewed)));
        // Once the two are friends, both fields become 1.
        Assert.Equal(1, profile.GetProperty("FriendFlag").GetInt32());
        Assert.Equal(1, profile.GetProperty("RequestStatus").GetInt32());

        // UserFriendId 0 answers the caller's own profile.
        Assert.Equal(viewer, Id(Data(Call("GetProfile", ("UserId", viewer), ("UserFriendId", 0)))));
    }
}
