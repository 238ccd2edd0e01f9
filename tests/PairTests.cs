/*
 * Drives the pair workflow across both asmx services. Requests and acceptance go through
 * CallApomind; the pending list and the search go through Call. GetPair is read the same way as
 * the requests. Each test signs up fresh users, so every list it reads holds only the pairs that
 * test created.
 */
using System.Text.Json;
using Xunit;
using static BackendTests.Service;

namespace BackendTests;

public class PairTests
{
    /// <summary>
    /// Request passes the creator as UserId1 and the invited user as UserId2; the answer's
    /// CreatedBy is expected to be the creator.
    /// </summary>
    private static JsonElement Request(long creator, long invited, string name) =>
        CallApomind("SendPairRequest", ("UserId1", creator), ("UserId2", invited), ("PairName", name));

    /// <summary>
    /// Members first checks that no member object answers Password or OTP. It then returns the
    /// member ids in sorted order, so comparisons do not depend on the order the service lists
    /// members in.
    /// </summary>
    private static long[] Members(JsonElement pair)
    {
        var members = pair.GetProperty("pairUser").EnumerateArray().ToArray();
        foreach (var member in members)
            AssertLeftOut(member, "Password", "OTP");
        return members.Select(Id).Order().ToArray();
    }

    [Fact]
    public void APairIsRequestedSeenByTheInvitedAndAccepted()
    {
        long creator = Id(NewUser());
        long invited = Id(NewUser());
        string name = Unique("Pair's");

        var pair = Assert.Single(Data(Request(creator, invited, name)).EnumerateArray());
        long pairId = pair.GetProperty("PairId").GetInt64();
        Assert.Equal(name, pair.GetProperty("PairName").GetString());
        // A fresh request answers RequestStatus 2, which becomes 1 after AcceptPairRequest.
        Assert.Equal(2, pair.GetProperty("RequestStatus").GetInt32());
        Assert.Equal(creator, pair.GetProperty("CreatedBy").GetInt64());
        Assert.Equal(new[] { creator, invited }.Order(), Members(pair));

        var waiting = Assert.Single(Data(Call("GetRequestedPairList", ("UserId", invited))).EnumerateArray());
        Assert.Equal(pairId, waiting.GetProperty("PairId").GetInt64());
        Assert.Equal(new[] { creator, invited }.Order(), Members(waiting));
        // Only the invited user sees the pending request; the creator's pending list answers 999.
        AssertError(Call("GetRequestedPairList", ("UserId", creator)), 999, "No Record found.");
        // While the pair is pending, GetPair gives the creator a null data object. Only ValueKind
        // is checked here, not IsError.
        Assert.Equal(JsonValueKind.Null, CallApomind("GetPair", ("UserId", creator)).GetProperty("DataConfirm_DataObject").ValueKind);

        var accepted = Data(CallApomind("AcceptPairRequest", ("PairId", pairId)));
        Assert.Equal(1, accepted.GetProperty("RequestStatus").GetInt32());

        foreach (long member in new[] { creator, invited })
        {
            var listed = Assert.Single(Data(CallApomind("GetPair", ("UserId", member))).EnumerateArray());
            Assert.Equal(pairId, listed.GetProperty("PairId").GetInt64());
            Assert.Equal(new[] { creator, invited }.Order(), Members(listed));
        }
        // Once accepted, the pair leaves the invited user's pending list.
        AssertError(Call("GetRequestedPairList", ("UserId", invited)), 999, "No Record found.");
    }

    [Fact]
    public void ASecondRequestBetweenTheSameUsersIsRefused()
    {
        long creator = Id(NewUser());
        long invited = Id(NewUser());
        Data(Request(creator, invited, Unique("Pair")));

        // Swapping the two users' roles still counts as the same pair, and the second request is
        // refused with 9999.
        AssertError(Request(invited, creator, Unique("Pair")), 9999, "Pair is already exists");
    }

    [Fact]
    public void SearchPairListFindsThePairsWhoseNameStartsWithTheText()
    {
        string stem = Unique("O'Pair");
        Data(Request(Id(NewUser()), Id(NewUser()), stem + " one"));
        // This name contains the stem but does not start with it, so a prefix search must skip it.
        // The stem's apostrophe also checks that the search text reaches the query intact.
        Data(Request(Id(NewUser()), Id(NewUser()), "The " + stem));

        // A single hit proves the search matches by prefix and not by substring.
        var found = Assert.Single(Data(Call("SearchPairList", ("UserId", 0), ("Search", stem))).EnumerateArray());

        Assert.Equal(stem + " one", found.GetProperty("PairName").GetString());
        Assert.Equal(2, Members(found).Length);
    }
}
