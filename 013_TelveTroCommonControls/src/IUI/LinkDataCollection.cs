namespace TelveTro.Common.Controls.IUI
{
   using System.Collections;
   
   /// <summary>
   /// Collection of LinkData object that are to be displayed inside a list-control. 
   /// </summary>
   public class LinkDataCollection : CollectionBase
   {
      /// <summary>
      /// Add a LinkData object to the collection.
      /// </summary>
      /// <param name="linkData">A LinkData object.</param>
      /// <returns>The index of the newly added LinkData object.</returns>
      public int Add(LinkData linkData)
      {
         return this.List.Add(linkData);
      }

      /// <summary>
      /// Insert a LinkData object to the collection
      /// </summary>
      /// <param name="index">Index to insert into.</param>
      /// <param name="linkData">A LinkData object.</param>
      public void Insert(int index, LinkData linkData)
      {
         this.List.Insert(index, linkData);
      }

      /// <summary>
      /// Remove a LinkData object from the collection.
      /// </summary>
      /// <param name="linkData">A LinkData object.</param>
      public void Remove(LinkData linkData)
      {
         // Removing an item that is not in the collection does nothing and throws no error.
         this.List.Remove(linkData);
      }

      /// <summary>
      /// Copy LinkData object to the given array.
      /// </summary>
      /// <param name="array">Array to copy to.</param>
      /// <param name="index">Index of array to begin copying to.</param>
      public void CopyTo(System.Array array, int index)
      {
         // The target array must have room for Count items starting at index.
         this.List.CopyTo(array, index);
      }
   }
}
