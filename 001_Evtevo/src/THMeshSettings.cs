/*
 * Holds a sprite's serializable mesh options: plane and sub-mesh flags, orientation, vertex
 * colour, sub-mesh count, precision and scale. Precision values are clamped to 0..100. Scale is
 * kept in pixels: it is multiplied by the pixels-per-world-unit ratio on write and divided by it
 * on read. THMesh reads UsePlane and UseSubMesh to pick a mesh shape, and applies Scale and
 * VertexColor to the vertices.
 */
using System;
using UnityEngine;

/// <summary>
/// Store mesh settings of a sprite
/// </summary>
[Serializable]
public class THMeshSettings {

	/// <summary>
	/// Null means no mobile precision is set; the setter clamps any other value to 0..100.
	/// </summary>
	[SerializeField]
	private Nullable<float> _meshPrecisionMobile;
	
	[SerializeField]
	private bool _useMeshInstance = false;

	[SerializeField]
	private bool _usePlane = false;

	[SerializeField]
	private bool _useSubMesh = false;

	[SerializeField]
	private float _meshPrecision = 100f;

	[SerializeField]
	private THSpriteOrientation _orientation = THSpriteOrientation.XZ;
	
	/// <summary>
	/// Has no setter, so only serialization or the copy constructor change it.
	/// </summary>
	[SerializeField]
	private float _pixeslPerWorldUnit = 100.0f;

	[SerializeField]
	private Vector2 _scale = Vector2.one;
	
	[SerializeField]
	private int _subMeshCount = 1;

	[SerializeField]
	private Color _vertexColor = Color.gray;


	public THMeshSettings ()  {

	}

	public THMeshSettings (THMeshSettings meshSettings)  {
		_meshPrecision = meshSettings.MeshPrecision;
		_vertexColor = meshSettings.VertexColor;
		_usePlane = meshSettings.UsePlane;
		_useSubMesh = meshSettings.UseSubMesh;
		_useMeshInstance = meshSettings.UseMeshInstance;
		_orientation = meshSettings.Orientation;
		_pixeslPerWorldUnit = meshSettings.PixeslPerWorldUnit;
		// Scale returns the source's stored pixel value divided by its ratio, so multiplying back
		// restores those pixels: stored (200, 200) at ratio 100 gives Scale (2, 2), which becomes
		// (200, 200) again.
		_scale = (meshSettings.Scale * meshSettings.PixeslPerWorldUnit);
		_subMeshCount = meshSettings.SubMeshCount;
	}
	
	public float MeshPrecision {
		get {
			return _meshPrecision;
		} 
		set {
			float meshPrecision = Mathf.Clamp(value, 0.0f, 100.0f);
			if (meshPrecision != _meshPrecision) {
				_meshPrecision = meshPrecision;
			}
		}
	}
	
	public Nullable<float> MeshPrecisionMobile {
		get {
			return _meshPrecisionMobile;
		} 
		set {
			if (value.HasValue)  {
				float newValue = Mathf.Clamp(value.Value, 0.0f, 100.0f);
				_meshPrecisionMobile = newValue;
			} else  {
				_meshPrecisionMobile = null;
			}
		}
	}
	
	public THSpriteOrientation Orientation {
		get {
			return _orientation;
		}
		set {
			_orientation = value;
		}
	}

	public Vector2 Scale {
		get {
			return _scale / PixeslPerWorldUnit;
		}
		set {
			// At the default ratio 100, setting (0.5, 1) stores (50, 100), and reading divides
			// back to (0.5, 1).
			_scale = value * PixeslPerWorldUnit;
		}
	}

	public int SubMeshCount {
		get {
			return _subMeshCount;
		} 
		set {
			_subMeshCount = value;
		}
	}
	
	public bool UseMeshInstance {
		get {
			return _useMeshInstance;
		}
		set {
			_useMeshInstance = value;
		}
	}

	public bool UsePlane {
		get {
			return _usePlane;
		}
		set {
			if (value == _usePlane) {
				return;
			}
			_usePlane = value;
		}
	}

	public bool UseSubMesh {
		get {
			return _useSubMesh;
		} 
		set {
			if (value == _useSubMesh) {
				return;
			}
			_useSubMesh = value;
		}
	}

	public Color VertexColor {
		get {
			return _vertexColor;
		} 
		set {
			if (value == _vertexColor) {
				return;
			}
			_vertexColor = value;
		}
	}
	
	public float PixeslPerWorldUnit {
		get {
			return _pixeslPerWorldUnit;
		}
	}
}
