/*
 * Matches text against a pattern split at one unescaped caret into an include part before it and
 * an exclude part after it, each held in its own LiteralFilter. MatchesAt rejects a position the
 * exclude filter matches and otherwise defers to the include filter. The Pattern setter rebuilds
 * both filters through SetPattern and restores the previous pair if parsing throws.
 */
using System;
using System.Text;
using System.Collections.Generic;

internal class PatternFilter : FilterBase
{
  private LiteralFilter includeFilter;
  private LiteralFilter excludeFilter;

  private string pattern = string.Empty;

  public PatternFilter()
  {
    this.includeFilter = new LiteralFilter();
  }

  public string Pattern
  {
    get
    {
      return pattern;
    }
    set
    {
      // The stored pattern changes only after SetPattern succeeds; on failure both old filters
      // come back and the exception propagates.
      if (this.Pattern != value)
      {
        LiteralFilter include = this.IncludeFilter;
        LiteralFilter exclude = this.ExcludeFilter;
        try
        {
          // Both filters are cleared first because SetPattern assigns only the ones the new
          // pattern needs.
          this.IncludeFilter = null;
          this.ExcludeFilter = null;
          this.SetPattern(value);
        }
        catch
        {
          this.IncludeFilter = include;
          this.ExcludeFilter = exclude;
          throw;
        }
        pattern = value;
      }
    }
  }

  private LiteralFilter IncludeFilter
  {
    get
    {
      return this.includeFilter;
    }
    set
    {
      this.includeFilter = value;
    }
  }

  private LiteralFilter ExcludeFilter
  {
    get
    {
      return this.excludeFilter;
    }
    set
    {
      this.excludeFilter = value;
    }
  }

  private bool HasInclude
  {
    get
    {
      return this.IncludeFilter != null;
    }
  }

  private bool HasExclude
  {
    get
    {
      return this.ExcludeFilter != null;
    }
  }

  public override bool MatchesAt(string text, int index, out int length)
  {
    length = 1;
    // Tab, carriage return and line feed bypass both filters and return base._a with length 1.
    switch (text[index])
    {
      case '\t':
      case '\r':
      case '\n':
        return base._a;
    }
    // Exclusion wins: a position the exclude filter matches is rejected even if the include filter
    // would accept it.
    if (this.HasExclude && this.ExcludeFilter.MatchesAt(text, index, out length))
    {
      return false;
    }
    if (this.HasInclude)
    {
      return this.IncludeFilter.MatchesAt(text, index, out length);
    }
    // Reached only with no include filter, so a character that an exclude filter did not match is
    // accepted here.
    return !this.HasExclude || !this.HasInclude;
  }

  public override string Resolve(string text, int start, ref int position, out bool matched)
  {
    // Gathers CompositeFilter items from this filter and both sub-filters, passes them to
    // CompositeFilter._d, and sets the returned string as _a on a fresh composite that does the
    // resolving.
    List<CompositeFilter> filters = this.CollectItems<CompositeFilter>();
    string combined = CompositeFilter._d(filters.ToArray());
    CompositeFilter composite = new CompositeFilter();
    ((PatternHolder)composite)._a = combined;
    return composite.Resolve(text, start, ref position, out matched);
  }

  public override List<T> CollectItems<T>()
  {
    List<T> items = base.CollectItems<T>();
    if (this.IncludeFilter != null)
    {
      items.AddRange(this.IncludeFilter.CollectItems<T>());
    }
    if (this.ExcludeFilter != null)
    {
      items.AddRange(this.ExcludeFilter.CollectItems<T>());
    }
    return items;
  }

  protected virtual void SetPattern(string value)
  {
    // A null or empty pattern gets only an include filter built from that value.
    if (string.IsNullOrEmpty(value))
    {
      this.IncludeFilter = CreateFilter(value);
      return;
    }
    // A lone caret gets only an exclude filter and no include filter.
    if (value == "^")
    {
      this.ExcludeFilter = CreateFilter(value);
      return;
    }
    string include = string.Empty;
    string exclude = string.Empty;
    SplitPattern(value, ref include, ref exclude);
    // A caret always leaves a non-empty exclude part because SplitPattern puts the caret back in
    // front; e.g. "ab^cd" gives include "ab" and exclude "^cd", while "^cd" sets only the exclude
    // filter.
    if (!string.IsNullOrEmpty(exclude))
    {
      this.ExcludeFilter = CreateFilter(exclude);
      if (!string.IsNullOrEmpty(include))
      {
        this.IncludeFilter = CreateFilter(include);
        return;
      }
    }
    else
    {
      this.IncludeFilter = CreateFilter(include);
    }
  }

  private static void SplitPattern(string value, ref string include, ref string exclude)
  {
    if (string.IsNullOrEmpty(value))
    {
      return;
    }
    int carets = 0;
    StringBuilder includeBuilder = new StringBuilder();
    StringBuilder excludeBuilder = new StringBuilder();
    for (int i = 0; i < value.Length; i++)
    {
      char ch = value[i];
      // A backslash and the character after it are copied together to the current side, so an
      // escaped caret does not split; a trailing backslash throws.
      if (ch == '\\')
      {
        if (i != value.Length - 1)
        {
          if (carets == 0)
          {
            includeBuilder.Append(ch);
            includeBuilder.Append(value[i + 1]);
          }
          else
          {
            excludeBuilder.Append(ch);
            excludeBuilder.Append(value[i + 1]);
          }
          i++;
        }
        else
        {
          throw new ArgumentException(ErrorMessages._aa.GetString("Exception.TextFilter.Format.Invalid"));
        }
      }
      else if (ch == '^')
      {
        carets++;
        // A second unescaped caret throws.
        if (carets > 1)
        {
          throw new ArgumentException();
        }
      }
      else if (carets == 0)
      {
        includeBuilder.Append(ch);
      }
      else
      {
        excludeBuilder.Append(ch);
      }
    }
    if (carets == 1)
    {
      excludeBuilder.Insert(0, '^');
    }
    include = includeBuilder.ToString();
    exclude = excludeBuilder.ToString();
  }

  protected virtual LiteralFilter CreateFilter(string value)
  {
    LiteralFilter filter = new LiteralFilter();
    ((PatternHolder)filter)._a = value;
    return filter;
  }
}
