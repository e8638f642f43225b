/*
 * Picks one value by matching a computed key against pairs of rules, like a switch over
 * certificate data. AddElement fills the slots in a fixed order: the first non-null element is the
 * key source, the second the fallback, and the rest are alternating match/result pairs. Each
 * GetValue overload resolves the key, scans the pairs, and then resolves the chosen element. Both
 * overloads follow the same steps: one reads an X509 certificate, the other Bluetooth certificate
 * info. Print writes the slots in the same order, with placeholders for missing ones.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
using QuameLor.Core.Logging;
using SBX509;
using System.Collections.Generic;
using System.Linq;
namespace CertificateFilters
{
  internal class ElementChain : CertificateValueElement
  {
    /// <summary>
    /// Element whose resolved text is compared against each rule key.
    /// </summary>
    private FilterElement mFilter;
    /// <summary>
    /// Returned when no rule key matches.
    /// </summary>
    private FilterElement mDefaultValue;
    /// <summary>
    /// Flat list read in pairs: even index is a key, the next odd index is its result.
    /// </summary>
    private List<FilterElement> mRules;
    /// <summary>
    /// Counts accepted non-null elements and decides which slot the next one fills.
    /// </summary>
    private int mParamCounter;
    public ElementChain()
    {
    }
    /// <summary>
    /// Argument order matters, e.g. adding A, B, C, D, E sets filter A, default B and rules [C, D,
    /// E].
    /// </summary>
    public void AddElement(FilterElement param)
    {
      // Nulls are ignored and do not advance the counter, so later elements keep their intended
      // slots.
      if (param == null)
        return;
      ++this.mParamCounter;
      if (this.mParamCounter == 1)
      {
        this.mFilter = param;
      }
      else
      {
        if (this.mParamCounter == 2)
        {
          this.mDefaultValue = param;
        }
        else
        {
          if (this.mRules == null)
            this.mRules = new List<FilterElement>();
          this.mRules.Add(param);
        }
      }
    }
    public override string GetValue(ref TElX509Certificate cert)
    {
      // mRules stays null until a third element is added, so fewer than three elements yields
      // null.
      if (this.mFilter == null || this.mRules == null)
      {
        Logger.Log("FilterFunction", Logger.Verbosity.DEFAULT);
        return null;
      }
      // If the filter is neither a string nor a value element, this initial text stays the key to
      // match.
      string filterValue = StringHolder.Text;
      if (LocalCastTargetCast.ToLocalCastTarget(this.mFilter) != null)
        filterValue = LocalCastTargetCast.ToLocalCastTarget(this.mFilter).GetUnquotedText();
      else if (ValueContainerSafeCaster.TryCast(this.mFilter) != null)
        filterValue = ValueContainerSafeCaster.TryCast(this.mFilter).GetValue(ref cert);
      // A null key cannot match anything, so it returns null without using the default.
      if (filterValue == null)
        return null;
      FilterElement resultElement = this.mDefaultValue;
      string ruleKey = StringHolder.Text;
      int index = 0;
      // The bound needs a result after each key, so a trailing unpaired key is never checked; with
      // [A, x, B, y] and key "B", index 0 fails, index 2 matches and returns y.
      while (index + 1 < this.mRules.Count)
      {
        FilterElement el = this.mRules.ElementAt<FilterElement>(index);
        StringElement stringElement = LocalCastTargetCast.ToLocalCastTarget(el);
        if (stringElement != null)
        {
          ruleKey = stringElement.GetUnquotedText();
        }
        else
        {
          CertificateValueElement valueElement = ValueContainerSafeCaster.TryCast(el);
          if (valueElement != null)
            ruleKey = valueElement.GetValue(ref cert);
        }
        // Comparison is ordinal and case-sensitive, and the first matching pair wins.
        if (filterValue.Equals(ruleKey))
        {
          resultElement = this.mRules.ElementAt<FilterElement>(++index);
          break;
        }
        index += 2;
      }
      // The chosen result is resolved the same way as the filter: by quoted text or by computed
      // value.
      if (LocalCastTargetCast.ToLocalCastTarget(resultElement) != null)
        return LocalCastTargetCast.ToLocalCastTarget(resultElement).GetUnquotedText();
      if (ValueContainerSafeCaster.TryCast(resultElement) != null)
        return ValueContainerSafeCaster.TryCast(resultElement).GetValue(ref cert);
      return null;
    }
    /// <summary>
    /// Same matching as the certificate overload, with values read from the Bluetooth certificate
    /// info.
    /// </summary>
    public override string GetValue(BTCertificateInfo info)
    {
      if (this.mFilter == null || this.mRules == null)
      {
        Logger.Log("FilterFunction", Logger.Verbosity.DEFAULT);
        return null;
      }
      string filterValue = StringHolder.Text;
      if (LocalCastTargetCast.ToLocalCastTarget(this.mFilter) != null)
        filterValue = LocalCastTargetCast.ToLocalCastTarget(this.mFilter).GetUnquotedText();
      else if (ValueContainerSafeCaster.TryCast(this.mFilter) != null)
        filterValue = ValueContainerSafeCaster.TryCast(this.mFilter).GetValue(info);
      if (filterValue == null)
        return null;
      FilterElement resultElement = this.mDefaultValue;
      string ruleKey = StringHolder.Text;
      int index = 0;
      while (index + 1 < this.mRules.Count)
      {
        FilterElement el = this.mRules.ElementAt<FilterElement>(index);
        if (LocalCastTargetCast.ToLocalCastTarget(el) != null)
          ruleKey = LocalCastTargetCast.ToLocalCastTarget(el).GetUnquotedText();
        else if (ValueContainerSafeCaster.TryCast(el) != null)
          ruleKey = ValueContainerSafeCaster.TryCast(el).GetValue(info);
        if (filterValue.Equals(ruleKey))
        {
          resultElement = this.mRules.ElementAt<FilterElement>(++index);
          break;
        }
        index += 2;
      }
      if (LocalCastTargetCast.ToLocalCastTarget(resultElement) != null)
        return LocalCastTargetCast.ToLocalCastTarget(resultElement).GetUnquotedText();
      if (ValueContainerSafeCaster.TryCast(resultElement) != null)
        return ValueContainerSafeCaster.TryCast(resultElement).GetValue(info);
      return null;
    }
    /// <summary>
    /// Prints filter, default and rules inside one extra indentation level.
    /// </summary>
    public override void Print()
    {
      FilterElement.Indent();
      if (this.mFilter != null)
        this.mFilter.Print();
      else
        FilterElement.PrintNull();
      if (this.mDefaultValue != null)
        this.mDefaultValue.Print();
      else
        FilterElement.PrintNull();
      if (this.mRules == null)
        FilterElement.PrintNull();
      else if (this.mRules.Count == 0)
      {
        FilterElement.PrintEmpty();
      }
      else
      {
        foreach (FilterElement rule in this.mRules)
        {
          if (rule != null)
            rule.Print();
          else
            FilterElement.PrintNull();
        }
      }
      FilterElement.Unindent();
    }
  }
}
