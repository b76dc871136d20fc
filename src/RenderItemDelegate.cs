/// <summary>
/// Callbacks for a ScrollListItem: one before reuse, one rendering data with an isFresh flag.
/// </summary>
public delegate void ItemBeforeReuseDelegate(ScrollListItem item);

public delegate void RenderItemDelegate(ScrollListItem item, object data, bool isFresh);
