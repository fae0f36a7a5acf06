/*
 * Creates an ABAssetModel with WorkerCount 5 in Start, unless one already exists, and exposes it
 * read-only through AssetModelObj.
 */
using UnityEngine;

public class ABFMainController : MonoBehaviour
{
    private ABAssetModel _AssetModel;
    public ABAssetModel AssetModelObj
    {
        get
        {
            return _AssetModel;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (_AssetModel == null)
        {
            _AssetModel = new ABAssetModel();
            _AssetModel.WorkerCount = 5;
        }
    }

}
