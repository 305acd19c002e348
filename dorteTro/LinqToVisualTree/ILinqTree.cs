/*
 * Declares a tree node contract exposing its child items and its parent.
 */
using System.Collections.Generic;

namespace LinqToVisualTree
{
  public interface ILinqTree<T> {
    IEnumerable<T> Children();
    T Parent { get;}
  }
}
