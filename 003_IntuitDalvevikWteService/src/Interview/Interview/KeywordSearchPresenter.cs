/*
 * Runs keyword searches over the outline service's keyword list, keeps the last keywords and
 * results, and sends the outline to a chosen result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview
{
    /// <summary>
    /// The interview's keyword search: the steps whose description holds every word typed, and the
    /// way to one of them.
    /// </summary>
    public class KeywordSearchPresenter
    {
        public string Keywords { get; private set; }

        public IList<SearchItem> Results { get; private set; }

        public KeywordSearchPresenter()
        {
            ClearKeywords();
        }

        public IList<SearchItem> Search(string keywords)
        {
            Keywords = keywords ?? string.Empty;
            // A step matches only if every space-separated word occurs in its description,
            // ignoring case. For example "home loan" matches "Loan for a home" but not "Home
            // office". Blank input, no outline, or an outline that cannot search gives an empty
            // list.
            string[] words = Keywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            IOutline outline = Ioc.TryResolve<IOutline>();
            Results = words.Length == 0 || outline == null || !outline.CanSearch ? new List<SearchItem>() :
                outline.KeywordList.Where(item => words.All(w => item.Description.IndexOf(w, StringComparison.CurrentCultureIgnoreCase) >= 0)).ToList();
            return Results;
        }

        public void GotoResult(SearchItem item)
        {
            Ioc.Resolve<IOutline>().GotoItem(item.Item);
        }

        public void ClearKeywords()
        {
            Keywords = string.Empty;
            Results = new List<SearchItem>();
        }
    }
}
