/*
 * Serializable inventory entry with a name, an ownership status and an index. Owned items take
 * their index from the shared static counter, and non-owned items hold -1. SetStatus keeps this in
 * step when ownership changes. Clone and Restore copy values between items.
 */
namespace Phoenix.Gameplay
{
	[System.Serializable]
	public class InventoryItem : System.ICloneable
	{
		/// <summary>
		/// Shared counter for owned items: the last index handed out, -1 before the first. The
		/// pre-increment advances and then hands out the new value.
		/// </summary>
		public static int GlobalIndex = -1;

	    public InventoryItem()
	    {
	        Name = "Blank Object";
	        Status = InventoryItemStatus.NotOwned;
	        Index = -1;
	    }

		public InventoryItem(string name)
		{
			Name = name;
	        Status = InventoryItemStatus.NotOwned;
	        Index = -1;
		}

	    public InventoryItem(string name, InventoryItemStatus status, int index)
	    {
	        Name = name;
	        Status = status;
	        Index = index;
	        
	        // An owned item passed -1 draws the next counter value. An explicit index is kept and
	        // leaves the counter alone, so it can equal an index handed out later.
	        if (Index == -1 && Status == InventoryItemStatus.Own)
	            Index = ++GlobalIndex;
	    }
	
		public InventoryItem(string name, string status, string index)
		{
			Name = name;
	        // Enum.Parse throws on an unknown status name, and int.Parse throws on a non-numeric
	        // index. An empty index string means -1.
	        Status = (InventoryItemStatus)(int)System.Enum.Parse(typeof(InventoryItemStatus), status);
	        if (index == string.Empty)
	            Index = -1;
	        else
	           Index = int.Parse(index);

	        if (Index == -1 && Status == InventoryItemStatus.Own)
	            Index = ++GlobalIndex;
		}

		public string Name { get; set; }

		public InventoryItemStatus Status { get; set; }

	    public int Index { get; set; }

	    public void SetStatus(InventoryItemStatus status)
	    {
            // Both checks read the old Status before it is assigned at the end. Losing ownership
            // clears the index, and regaining it takes a fresh value, so an old index is never
            // reused.
            if (Status == InventoryItemStatus.Own && status != InventoryItemStatus.Own)
			    Index = -1;

			if (Status != InventoryItemStatus.Own && status == InventoryItemStatus.Own)
			    Index = ++GlobalIndex;
			    
			Status = status;
	    }

		public override string ToString ()
		{
            return Status.ToString();
		}

		public object Clone()
		{
			// Goes through the constructor, so an owned item with index -1 draws a new index.
			return new InventoryItem(Name, Status, Index);
		}

		/// <summary>
		/// A null newValue nulls the reference. An existing item is updated in place, so other
		/// references to it see the change, and direct assignment leaves the counter untouched.
		/// </summary>
		public static void Restore(ref InventoryItem item, InventoryItem newValue)
		{
			if (newValue == null)
			{
				item = null;
				return;
			}

			if (item == null)
			{
				item = new InventoryItem(newValue.Name, newValue.Status, newValue.Index);
				return;
			}

			item.Name = newValue.Name;
			item.Status = newValue.Status;
			item.Index = newValue.Index;
		}
	}
}
