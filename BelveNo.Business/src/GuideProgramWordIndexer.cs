/*
 * Builds a search index of short lowercase word prefixes for a guide program and keeps its
 * WordFragments collection in step with its title, subtitle and description. AssignWordFragments
 * gathers the fragments already attached and runs AddFragmentForText over each text. It then
 * detaches every old fragment that no text produced. AddFragmentForText splits text with
 * ExtractWords and resolves each prefix to a WordFragment entity from the cache, from the session,
 * or as a newly saved row.
 */
using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;
using BelveNo.Business.WorkerThreads;
using BelveNo.Business.Cache;
using BelveNo.Business.Common;
using NHibernate.Criterion;

internal sealed class GuideProgramWordIndexer : ServiceBase
{
  private IWordFragmentsCache wordFragmentsCache;

  public GuideProgramWordIndexer(ISessionContext context)
    : base(context)
  {
    this.wordFragmentsCache = IoC.Get<IWordFragmentsCache>();
  }

  public void AssignWordFragments(GuideProgram guideProgram)
  {
    // Remove fragments we already have and don't need to be re-created.
    var oldFragments = new Dictionary<int, BelveNo.BusinessEntities.WordFragment>();
    // Keyed by id, so a fragment listed twice is counted once. Entries still in this map at the
    // end are the ones to detach.
    foreach (BelveNo.BusinessEntities.WordFragment fragment in guideProgram.WordFragments)
    {
      if (oldFragments.ContainsKey(fragment.WordFragmentId) == false)
      {
        oldFragments.Add(fragment.WordFragmentId, fragment);
      }
    }

    var presentFragments = new HashSet<int>();
    this.AddFragmentForText(oldFragments, presentFragments, guideProgram, guideProgram.Title);
    this.AddFragmentForText(oldFragments, presentFragments, guideProgram, guideProgram.SubTitle);
    this.AddFragmentForText(oldFragments, presentFragments, guideProgram, guideProgram.Description);
    // Whatever is left in oldFragments after this loop was attached before but appears in none of
    // the three texts.
    foreach (var fragmentId in presentFragments)
    {
      if (oldFragments.ContainsKey(fragmentId))
      {
        oldFragments.Remove(fragmentId);
      }
    }
    foreach (BelveNo.BusinessEntities.WordFragment fragment in oldFragments.Values)
    {
      guideProgram.WordFragments.Remove(fragment);
    }
  }

  private void AddFragmentForText(Dictionary<int, BelveNo.BusinessEntities.WordFragment> oldFragments, HashSet<int> presentFragments, 
                                  GuideProgram program, string text)
  {
    if (String.IsNullOrEmpty(text) == false) 
    {
      var fragments = ExtractWords(text);
      foreach (var fragment in fragments)
      {
        BelveNo.BusinessEntities.WordFragment wf;
        if (wordFragmentsCache.TryGet(fragment, out wf) == false)
        {
          // On a cache miss the fragment is looked up by its exact text. UniqueResult yields null
          // when no row matches, which leads to the branch below.
          wf = this.GetSession().CreateCriteria<BelveNo.BusinessEntities.WordFragment>()
                              .Add(Restrictions.Eq("Fragment", fragment)).UniqueResult<BelveNo.BusinessEntities.WordFragment>();
          if (wf != null)
          {
            wordFragmentsCache.Store(wf);
          }
        }
        if (wf == null)
        {
          // An unknown prefix becomes a new saved entity and is cached, so later texts and
          // programs reuse it instead of creating it again.
          wf = new BelveNo.BusinessEntities.WordFragment() { Fragment = fragment };
          this.GetSession().Save(wf);
          wordFragmentsCache.Store(wf);
        }
        // Adding to oldFragments as well keeps a prefix that occurs in several texts from being
        // attached to the program twice.
        if (oldFragments.ContainsKey(wf.WordFragmentId) == false)
        {
          program.WordFragments.Add(wf);
          oldFragments.Add(wf.WordFragmentId, wf);
        }
        if (presentFragments.Contains(wf.WordFragmentId) == false)
        {
          presentFragments.Add(wf.WordFragmentId);
        }
      }
    }
  }

  /// <summary>
  /// Returns the first six characters of each run of three or more letters or digits, lowercased
  /// with the current culture. Results are in order of first appearance, without repeats. For "The
  /// Simpsons go" it yields "the" and "simpso"; "go" is too short.
  /// </summary>
  internal static List<string> ExtractWords(string text)
  {
    var fragmentsSet = new HashSet<string>();
    var fragmentsList = new List<string>();
    
    int start = -1;
    // The extra step past the end counts as a non-letter, so a word running to the end of the text
    // is still closed.
    for (int i = 0; i <= text.Length; i++)
    {
      bool isLetterOrDigit = i == text.Length ? false : Char.IsLetterOrDigit(text, i);
      if (isLetterOrDigit)
      {
        if (start < 0)
        {
          start = i;
        }
      }
      else
      {
        if (start >= 0)
        {
          // This requires i - start >= 3, so one- and two-character words are dropped.
          if (i > (start + 2))
          {
            const int _maxFragmentLength = 6;
            int length = Math.Min(i - start, _maxFragmentLength);
            string fragment = text.Substring(start, length).ToLower(System.Globalization.CultureInfo.CurrentCulture);
            if (fragmentsSet.Contains(fragment) == false)
            {
              fragmentsList.Add(fragment);
              fragmentsSet.Add(fragment);
            }
          }
          start = -1;
        }
      }
    }
    return fragmentsList;
  }
}
