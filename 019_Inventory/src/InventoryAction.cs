namespace Inventory
{
    /// <summary>
    /// What the CAD side does after the inventory closes. The inventory sets DrawData when objects
    /// were chosen for drawing and 004 reads it as Update: one action under both names.
    /// </summary>
    public enum InventoryAction
    {
        None,
        Update,
        DrawData = Update,
    }
}
