/*
 * Carries a single integer index as event data.
 */
#nullable disable

using System;

class IndexEventArgs : EventArgs
{
   private int intIndex;
   public IndexEventArgs(int index)
   {
      this.Index = index;
   }
   internal int Index
   {
      get { return this.intIndex; }
      set { this.intIndex = value; }
   }
}
