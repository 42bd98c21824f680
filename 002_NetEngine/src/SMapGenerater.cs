/*
 * Gives map-wide access through a singleton that is found in the scene on first use. It exposes
 * the renderer, the background renderer, A* pathfinding objects, the physics world transform and
 * the items container, which it finds under the hierarchy. It caches most of them. The map's size
 * in 3D units is derived once from the renderer's 2D width and height. OnDestroy clears the
 * singleton.
 */
using UnityEngine;

public class SMapGenerater : MonoBehaviour {
	
	#region Business Logic	
	
	private static SMapGenerater _instance;

	[SerializeField] private Transform _physicWorldSpace;

	/// <summary>
	/// Returns null when the scene has no SMapGenerater, and every later access then searches
	/// again.
	/// </summary>
	public static SMapGenerater Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<SMapGenerater> ();
			}
			return _instance;
		}
	}
	    
    public Transform physicWorldSpace {
		get {
			if (_physicWorldSpace == null) {
				// Used only when nothing was set in the inspector or through the setter. The path
				// is looked up under the scene root.
				_physicWorldSpace = root.Find("PathMesh/rotationY");
			}
			return _physicWorldSpace;
		} set {
			_physicWorldSpace = value;
		}
	}
	
	private SMapRenderer _renderer;

	public SMapRenderer mapRenderer {
		get {
			if (_renderer == null) {
				_renderer = transform.Find("renderer").GetComponent<SMapRenderer>();
			}
			return _renderer;
		} 
	}

	private SMapBackgroundRenderer _backgroundRenderer;
	public SMapBackgroundRenderer backgroundRenderer {
		get {
			if (_backgroundRenderer == null) {
				var tBackground = transform.Find("background");
				if (tBackground == null) {
					return null;
				}
				_backgroundRenderer = tBackground.GetComponent<SMapBackgroundRenderer>();
			}
			return _backgroundRenderer;
		} 
	}

	private AstarPath _aStar;
	public AstarPath aStar {
		get {
			if (_aStar == null) {
				_aStar = root.GetComponentInChildren<AstarPath>();
			}
			return _aStar;
		}
	}

	/// <summary>
	/// Uses Instance rather than this, so every lookup made through root runs against the
	/// singleton's hierarchy.
	/// </summary>
	public Transform root {
		get {
			return Instance.transform.root;
		} 
	}
	
	private int _sizeX3D = -1;
	public int sizeX3D {
		get {
			// -1 means not yet computed, and the first result is kept even if the render data
			// changes. For example, with mapWidth 100 and a 3D x unit that converts to a 2D vector
			// of length 2, the result is 50.
			if (_sizeX3D < 0) {
				var unitX2D = SMapTransformUtil.ConvertWorld3DVectorTo2D(new Vector3 (1, 0, 0));
				_sizeX3D = Mathf.RoundToInt(mapRenderer.renderData.mapWidth / unitX2D.magnitude);
			}
			return _sizeX3D;
		}
	}

	private int _sizeZ3D = -1;
	public int sizeZ3D {
		get {
			if (_sizeZ3D < 0) {
				var unitZ2D = SMapTransformUtil.ConvertWorld3DVectorTo2D(new Vector3 (0, 0, 1));
				_sizeZ3D = Mathf.RoundToInt(mapRenderer.renderData.mapHeight / unitZ2D.magnitude);
			}
			return _sizeZ3D;
		}
		
	}
	
	public static Vector2 MapSize () {
		return MapSize2D();
	}

	public static Vector2 MapSize2D () {
		// Converts the corners (sizeX3D, 0, sizeZ3D) and (-sizeX3D, 0, sizeZ3D) to 2D, then takes
		// x from the first and y from the second.
		var point1 = SMapTransformUtil.ConvertWorld3DVectorTo2D(new Vector3(Instance.sizeX3D, 0, Instance.sizeZ3D));
		var point2 = SMapTransformUtil.ConvertWorld3DVectorTo2D(new Vector3(-Instance.sizeX3D, 0, Instance.sizeZ3D));
		return new Vector2(point1.x, point2.y);
	}
	
	Pathfinding.TileHandlerHelper _tileHandler;

	public Pathfinding.TileHandlerHelper tileHandler {
		get {
			if (_tileHandler == null) {
				_tileHandler = root.GetComponentInChildren<Pathfinding.TileHandlerHelper>();
			}
			return _tileHandler;
		} 
	}
	
	/// <summary>
	/// The items.
	/// </summary>
	public Transform items {
		get {
			// Not cached: each access searches for the child again and creates an empty one under
			// this transform when it is missing.
			var tItems = transform.Find("items");
			if (tItems == null) {
				tItems = new GameObject("items").transform;
				tItems.transform.parent = transform;
			}
			return tItems;
		}
	}

	public Transform pathMesh {
		get {
			if (physicWorldSpace == null) {
				return null;
			}
			return physicWorldSpace.Find("mesh");
		} 
	}

	private static string intToBinary (int n) {
		return (n >> 1).ToString() + (n >> 0).ToString() + (n >> 1).ToString() + (n >> 0).ToString();
	}
	
	#endregion

	#region Update


	void OnDestroy () {
		// Clearing the static field makes the next Instance access search the scene instead of
		// handing out a destroyed object.
		_instance = null;
	}


	#endregion

}
