/*
 * Holds one shared, process-wide list of DNMContainer objects, empty at start.
 */
using System.Collections.Generic;

namespace Spell.Menu
{
  public static class Globals
  {
    public static List<DNMContainer> dnmContainerList = new List<DNMContainer>();
  }
}
