/*
 * Checks the shape of what BuildSearchFilter returns from its optional criteria. One criterion
 * comes back as its bare filter, several are joined in a SearchFilterCollection, lists of subjects
 * or senders become their own nested groups, and no criteria give null.
 */
using F = Microsoft.Exchange.WebServices.Data.SearchFilter;

public class SearchFilterTests
{
    /// <summary>
    /// Building filters needs no store, so the client only gets a file URL that points nowhere.
    /// </summary>
    readonly ExchangeWebClient2 c = new("jdoe@x.org", null, "pw", "file:///none");

    [Fact]
    public void EachCriterionAloneIsReturnedUnwrapped()
    {
        Assert.IsType<F.IsEqualTo>(c.BuildSearchFilter(hasAttachments: true));
        Assert.IsType<F.IsGreaterThanOrEqualTo>(c.BuildSearchFilter(modifiedDateStart: DateTime.Today));
        Assert.IsType<F.IsLessThanOrEqualTo>(c.BuildSearchFilter(modifiedDateEnd: DateTime.Today));
        Assert.IsType<F.IsEqualTo>(c.BuildSearchFilter(isRead: false));
        Assert.IsType<F.IsEqualTo>(c.BuildSearchFilter(flagStatus: ItemFlagStatus.Flagged));
        // NotFlagged is built as a negation, not as an equality on the flag.
        Assert.IsType<F.Not>(c.BuildSearchFilter(flagStatus: ItemFlagStatus.NotFlagged));
        Assert.IsType<F.ContainsSubstring>(c.BuildSearchFilter(subjectStrings: ["a"]));
        Assert.IsType<F.IsEqualTo>(c.BuildSearchFilter(senderAddresses: ["a@x.org"]));
        Assert.IsType<F.Exists>(c.BuildSearchFilter(existsFilter: ["FlagStatus"]));
        // The lowercase property name is still accepted, so the names in the exists lists match
        // regardless of case.
        Assert.IsType<F.Not>(c.BuildSearchFilter(notExistsFilter: ["flagstatus"]));
    }

    [Fact]
    public void SeveralSubjectsOrSendersMakeOrGroups()
    {
        var f = Assert.IsType<F.SearchFilterCollection>(c.BuildSearchFilter(hasAttachments: true, subjectStrings: ["a", "b"],
            senderAddresses: ["x@x.org", "y@x.org"], existsFilter: ["Unknown", "MessageFlags"]));
        // There are four parts: attachments, the subject group, the sender group and one Exists.
        // The unknown property name adds no filter.
        Assert.Equal(4, f.Count);
        var subjects = Assert.IsType<F.SearchFilterCollection>(f[1]);
        Assert.IsType<F.ContainsSubstring>(subjects[1]);
        Assert.Equal(2, Assert.IsType<F.SearchFilterCollection>(f[2]).Count);
        Assert.IsType<F.Exists>(f[3]);
        Assert.Null(c.BuildSearchFilter());
    }
}
