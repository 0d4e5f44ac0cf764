using UnityEngine;

/// <summary>
/// Feeds the card gallery (PhotoViewManager) with its data.
/// </summary>
public interface IPhotoViewHandler
{
	void SetCellViewData(GameObject cell, int dataIndex);
	int GetDataLength();
}
