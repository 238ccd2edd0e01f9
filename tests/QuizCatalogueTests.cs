/*
 * Seeds quiz types, coin packages, mega quizzes and winners straight into MariaDB and checks the
 * catalogue methods that read them. Rows are tied to a random category so that a query by category
 * sees the rows this test inserted. Neighbouring categories, one above or one below, are used to
 * check the filtering.
 */
using Xunit;
using static BackendTests.Service;

namespace BackendTests;

public class QuizCatalogueTests
{
    /// <summary>
    /// The upper bound of Next is exclusive, so category + 1 still fits in an int, and category - 1
    /// is at least 999.
    /// </summary>
    private static int NewCategory() => Random.Shared.Next(1000, int.MaxValue);

    /// <summary>
    /// Every quiz gets the same date, rules and amounts; only the name, category, quiz type and
    /// IsCompleted (0 or 1) vary.
    /// </summary>
    private static long MegaQuiz(string name, int category, int quizType, int completed) =>
        Sql("INSERT INTO tblMegaQuiz (MegaQuizName, Category, QuizType, StartDate, StartTime, Rules, WinningAmount, TotalWinner, EntryFee, IsCompleted)" +
            " VALUES (@p0, @p1, @p2, CURDATE(), '10:00', 'Rules', 500, 3, 25.5, @p3)", name, category, quizType, completed);

    [Fact]
    public void GetQuizTypeListsTheTypesOfTheCategory()
    {
        int category = NewCategory();
        long id = Sql("INSERT INTO tblQuizType (Category, QuizTypeName, QuizPrice, QuizWinningPrice, IntervalSecond) VALUES (@p0, 'Quick', 10, 100, 30)", category);
        // A type in the next category must not show up in this category's answer.
        Sql("INSERT INTO tblQuizType (Category, QuizTypeName) VALUES (@p0, 'Other')", category + 1L);

        var type = Assert.Single(Data(Call("GetQuizType", ("Category", category))).EnumerateArray());

        Assert.Equal(id, type.GetProperty("QuizTypeId").GetInt64());
        Assert.Equal("Quick", type.GetProperty("QuizTypeName").GetString());
        // IntervalSecond is answered as the string "30".
        Assert.Equal("30", type.GetProperty("IntervalSecond").GetString());
        AssertError(Call("GetQuizType", ("Category", category - 1)), 999, "No Record found.");
    }

    [Fact]
    public void GetCoinListsThePackages()
    {
        string name = Unique("Coins");
        long id = Sql("INSERT INTO tblPackage (PackageName, Price) VALUES (@p0, 99.5)", name);

        // GetCoin lists every package, so the row is picked by id. Package columns come back
        // renamed as CoinId, CoinName and CoinPrice.
        var coin = Data(Call("GetCoin")).EnumerateArray().Single(c => c.GetProperty("CoinId").GetInt64() == id);

        Assert.Equal(name, coin.GetProperty("CoinName").GetString());
        // CoinPrice is a string, so it is parsed with the invariant culture; "99.5" then reads the
        // same under any local culture.
        Assert.Equal(99.5m, decimal.Parse(coin.GetProperty("CoinPrice").GetString()!, System.Globalization.CultureInfo.InvariantCulture));
    }

    [Fact]
    public void GetMegaQuizSplitsUpcomingAndCompletedQuizzesOfTheCategory()
    {
        int category = NewCategory();
        // Only "Upcoming" matches category, type 2 and not completed. "Completed" has type 3, yet
        // it is expected in CompletedMegaQuiz, so the completed list takes the category's
        // completed quizzes whatever their QuizType.
        MegaQuiz("Upcoming", category, 2, 0);
        MegaQuiz("Other type", category, 3, 0);
        MegaQuiz("Completed", category, 3, 1);
        MegaQuiz("Other category", category + 1, 2, 0);

        var quizzes = Data(Call("GetMegaQuiz", ("Category", category), ("QuizType", 2)));

        var upcoming = Assert.Single(quizzes.GetProperty("UpcomingMegaQuiz").EnumerateArray());
        Assert.Equal("Upcoming", upcoming.GetProperty("MegaQuizName").GetString());
        Assert.Equal(25.5m, upcoming.GetProperty("EntryFee").GetDecimal());
        var completed = Assert.Single(quizzes.GetProperty("CompletedMegaQuiz").EnumerateArray());
        Assert.Equal("Completed", completed.GetProperty("MegaQuizName").GetString());
    }

    [Fact]
    public void GetMegaQuizWinnerListsTheWinnersOfThatQuiz()
    {
        int category = NewCategory();
        long quiz = MegaQuiz("With winners", category, 1, 1);
        long other = MegaQuiz("Without winners", category, 1, 1);
        // Two winners go to the first quiz and none to the second.
        Sql("INSERT INTO tblMegaQuizWinner (MegaQuizId, WinnerPriceId, WinnerPrice) VALUES (@p0, 1, 300), (@p0, 2, 200)", quiz);

        var winners = Data(Call("GetMegaQuizWinner", ("MegaQuizId", quiz))).EnumerateArray().ToList();

        // WinnerPriceId 1 comes back as the text "Winner 1", and 2 as "Winner 2", in that order.
        Assert.Equal(["Winner 1", "Winner 2"], winners.Select(w => w.GetProperty("WinnerPriceId").GetString()));
        Assert.Equal(300m, winners[0].GetProperty("WinnerPrice").GetDecimal());
        // For the quiz without winners only the Error text is checked, not IsError or ErrorNumber.
        var none = Call("GetMegaQuizWinner", ("MegaQuizId", other));
        Assert.Equal("No Record found.", none.GetProperty("Error").GetString());
    }
}
