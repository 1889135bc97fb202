//Unity
using UnityEngine;

//System
using System.Collections.Generic;

/// <summary>
/// A named threshold: symbol selects the operator and value is the number to compare against.
/// </summary>
public class Counter
{
  public string name;
  public string symbol;
  public int value;
  ////////////////////////////////////////////

  public Counter()
  {
  }

  public Counter(string name, string symbol, int value)
  {
    this.name = name;
    this.symbol = symbol;
    this.value = value;
  }

  /// <summary>
  /// Copies all three fields of the other counter.
  /// </summary>
  public Counter(Counter other)
  {
    this.name = other.name;
    this.symbol = other.symbol;
    this.value = other.value;
  }

  /// <summary>
  /// Applies the operator as otherValue &lt;symbol&gt; value. For example, "&gt;=" with value 3 is
  /// true for 3 and above. Any unrecognized symbol gives false.
  /// </summary>
  public bool CompareTo(int otherValue)
  {
    switch(symbol)
    {
      case "=": return (otherValue == this.value);
      case ">": return (otherValue > this.value);
      case "<": return (otherValue < this.value);
      case ">=": return (otherValue >= this.value);
      case "<=": return (otherValue <= this.value);
      default: return false;
    }
  }
}
