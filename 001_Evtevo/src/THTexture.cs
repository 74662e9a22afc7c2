/*
 * Turns a texture's alpha into polygon outlines. It copies the texture and trims it to the
 * bounding box of pixels above AlphaThreshold. It thresholds the result into a black-and-white
 * mask with a black margin of _padding pixels, smooths that mask with 3×3 dilations and erosions,
 * and keeps its one-pixel boundary ring as Edges. EdgePoints traces the outer contour of that
 * ring, InnerEdgePoints traces holes inside it (or the outline of the opaque region when there are
 * none), and Polygon passes both to THPolygon. Every stage is a lazily cached texture; Binary must
 * run first because it replaces texture2D and changes width and height, which every later
 * CreateTexture call uses, and the shared Processed texture collects every pixel already consumed
 * so later traces skip earlier contours.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class THTexture {

	#region variables

	/// <summary>
	/// Traced holes, and the opaque-region outline used when there are no holes, are dropped when
	/// they have fewer points than this.
	/// </summary>
	const int minHoleLength = 9;
	private Texture2D mainTexture;
	private Texture2D texture2D;
	private int width;
	private int height;
	private TextureFormat textureFormat;
	/// <summary>
	/// Pixels whose alpha is at or below this count as transparent in Binary; the field starts at
	/// 0, so by default any alpha above zero counts as solid.
	/// </summary>
	private float alphaThreshold;
	/// <summary>
	/// Pixels with alpha at or above this feed the Opaque mask; the default of 1 keeps only fully
	/// opaque pixels.
	/// </summary>
	private float opaqueThreshold  = 1.0f;
	/// <summary>
	/// When false, CreateInnerEdgePoints skips hole tracing and goes straight to the opaque-region
	/// outline.
	/// </summary>
	private bool  detectHoles	   = true;

	private THPolygon polygon;
	private Vector2[] _edgePoints;
	/// <summary>
	/// Outer contour in main-texture coordinates, built on first read; a null result is not cached,
	/// so each later read repeats the whole trace.
	/// </summary>
	private Vector2[] EdgePoints {
		get {
			if (_edgePoints == null) {
				// The first pass follows the Edges ring clockwise preferring right turns,
				// discarding dead ends and loops on the way; the second pass traces the rasterised
				// first result again, preferring left turns.
				_edgePoints = CreateEdgePoints(Edges, THPolygonPath.CLOSEST, THWinding.CW);
				_edgePoints = _edgePoints == null ? null : CreateEdgePoints(CreateTexture(_edgePoints), THPolygonPath.WIDEST, THWinding.CW);
				if (_edgePoints != null) {
					// _trimmedEdgePoints keeps an untranslated copy in the padded, trimmed space
					// that Edges uses, because FilterHoles compares against pixels of that space.
					_trimmedEdgePoints = new Vector2[_edgePoints.Length];
					for (int i = 0; i < _edgePoints.Length; i++) {
						_trimmedEdgePoints[i] = new Vector2(_edgePoints[i].x, _edgePoints[i].y);
						// Removes the padding and adds the trim offset: with _padding 2 and
						// textureRect.x1 of 5, a traced x of 2 becomes 5.
						_edgePoints[i] = new Vector2(_edgePoints[i].x - _padding + textureRect.x1, _edgePoints[i].y - _padding + textureRect.y1);
					}
				}
                if (_edgePoints == null) {
                    return null;
                }
                SaveTextureAsPng(CreateTexture(_edgePoints), "_fin", "");

                // Point filtering rebuilds the path with CorrectEdgePoints, Bilinear with
                // CorrectEdgePointsBorder; any other mode leaves it as traced.
                switch (_filterMode)
                {
                    case THFilterMode.Point:
                        _edgePoints = CorrectEdgePoints(_edgePoints, THWinding.CW);
                        break;
                    case THFilterMode.Bilinear:
                        _edgePoints = CorrectEdgePointsBorder(_edgePoints, THWinding.CW);
                        break;
                    default:
                        break;
                }
			}
			return _edgePoints;
		}
	}

	private List<Vector2[]> innerEdgePoints;
	/// <summary>
	/// Hole contours, each translated back to main-texture coordinates the same way as EdgePoints
	/// and corrected with counter-clockwise winding; the list is null when the outer contour or the
	/// opaque fallback cannot be traced.
	/// </summary>
	private List<Vector2[]> InnerEdgePoints {
		get {
			if (innerEdgePoints == null) {
				// CreateInnerEdgePoints reads EdgePoints first, so the outer contour and
				// _trimmedEdgePoints exist before holes are searched.
				innerEdgePoints = CreateInnerEdgePoints(Edges);
				if (innerEdgePoints != null) {
					for (int i = 0; i < innerEdgePoints.Count; i++) {
						if (innerEdgePoints[i] != null) {
							for (int j = 0; j < innerEdgePoints[i].Length; j++) {
								innerEdgePoints[i][j] = new Vector2(innerEdgePoints[i][j].x - _padding + textureRect.x1, innerEdgePoints[i][j].y - _padding + textureRect.y1);
							}

							switch (_filterMode) {
								case THFilterMode.Point:
									innerEdgePoints[i] = CorrectEdgePoints(innerEdgePoints[i], THWinding.CCW);
									break;
								case THFilterMode.Bilinear:
                                    innerEdgePoints[i] = CorrectEdgePointsBorder(innerEdgePoints[i], THWinding.CCW);
									break;
								default:
									break;
							}
						}
					}
				}
			}
			return innerEdgePoints;
		}
	}

	private Texture2D alphaTexture;
	/// <summary>
	/// Grey-scale view of the main texture's alpha, sized by the current width and height, which
	/// Binary changes.
	/// </summary>
	public Texture2D AlphaTexture { 
		get {
			if (alphaTexture == null) {
				alphaTexture = CreateTexture();
				for (int y = 0; y < height; y++) {
					for (int x = 0; x < width; x++) {
                        Color col1 = Color.black;
                        Color col2 = new Color(1, 1, 1, (1 - MainTexture.GetPixel(x, y).a));

                        // With col1 opaque black, col3 = (0,0,0,1) + col2 × a = (a, a, a, 1 + a −
                        // a²), so alpha 0.25 gives grey 0.25; the alpha above 1 is clamped when
                        // stored.
                        Color col3 = col1 * col1.a + col2 * (1 - col2.a);
                        alphaTexture.SetPixel(x, y, col3);
					}
				}
				alphaTexture.Apply();
			}
			return alphaTexture;
		}
		// Assigning null drops the cache so the next read rebuilds it.
		set {
			alphaTexture = value;
		}
	}

	private Texture2D invertedAlphaTexture;
	/// <summary>
	/// Shows how the thresholds classify each pixel: at or below AlphaThreshold is black, partly
	/// transparent pixels are grey, and pixels at or above OpaqueThreshold are overwritten with
	/// red.
	/// </summary>
	public Texture2D InvertedAlphaTexture { 
		get {
			if (invertedAlphaTexture == null) {
				invertedAlphaTexture = CreateTexture();
				for (int y = 0; y < height; y++) {
					for (int x = 0; x < width; x++) {
						if (Mathf.Approximately(MainTexture.GetPixel(x, y).a, AlphaThreshold) || MainTexture.GetPixel(x, y).a < AlphaThreshold) {
							invertedAlphaTexture.SetPixel(x, y, Color.black);
						} else {
                            Color col1 = Color.black;
                            Color col2 = new Color(1, 1, 1, (MainTexture.GetPixel(x, y).a));
                            
                            // Here col2's alpha is a, so col3 = (1 − a, 1 − a, 1 − a, 1 + a − a²);
                            // alpha 0.75 gives grey 0.25.
                            Color col3 = col1 * col1.a + col2 * (1 - col2.a);
                            invertedAlphaTexture.SetPixel(x, y, col3);
						}
                        if (Mathf.Approximately(MainTexture.GetPixel(x, y).a, OpaqueThreshold) || MainTexture.GetPixel(x, y).a > OpaqueThreshold) {
                            invertedAlphaTexture.SetPixel(x, y, Color.red);
                        }
					}
				}
                invertedAlphaTexture.Apply();
			}
            return invertedAlphaTexture;
        }
        set {
            invertedAlphaTexture = value;
        }
    }

	private Texture2D binary;
	/// <summary>
	/// Building the mask also trims: texture2D, width, height and textureRect are replaced here, so
	/// this getter has to run before any other working texture is created through CreateTexture.
	/// </summary>
	private Texture2D Binary {
		get {
			if (binary == null) {
				textureRect = TrimTexture(texture2D, out trimmed, alphaThreshold, _filterMode);
				// TrimTexture hands back its input only for unsupported formats; texture2D is
				// created as ARGB32, so the trimmed copy is what gets used.
				if (trimmed != texture2D) {
					width = (int)textureRect.width;
					height = (int)textureRect.height;
					texture2D = CreateTexture(trimmed);
				} else {
					textureRect = new THRect(0, width, 0, height);
				}
				binary = CreateTexture();
				for (int y = 0; y < height; y++) {
					for (int x = 0; x < width; x++) {
						// Approximately makes an alpha equal to the threshold count as
						// transparent, in line with the strict greater-than test TrimTexture uses
						// to find content.
						if (Mathf.Approximately(AlphaThreshold, texture2D.GetPixel(x, y).a) || texture2D.GetPixel(x, y).a < AlphaThreshold) {
							binary.SetPixel(x, y, Color.black);
						} else {
							binary.SetPixel(x, y, Color.white);
						}
					}
				}
				SaveTextureAsPng(binary, "_bin1", "");
            // The black margin keeps the shape off the border, since Morph never writes the
            // outermost row and column; width and height grow to match, so a 10×8 trim becomes
            // 14×12.
            binary = CreatePaddedTexture(binary, _padding);
            width += _padding * 2;
            height += _padding * 2;
				SaveTextureAsPng(binary, "_bin", "");
			}
			return binary;
		}
	}

	private Texture2D opaque;
	/// <summary>
	/// Mask of pixels at or above OpaqueThreshold, placed at the same padded offset as Binary and
	/// eroded once; it reads texture2D shifted by -_padding, so it only lines up after Binary has
	/// trimmed and padded.
	/// </summary>
	private Texture2D Opaque {
		get {
			if (opaque == null) {
				opaque = CreateTexture();
                for (int y = _padding; y < height - _padding; y++) {
                    for (int x = _padding; x < width - _padding; x++) {
						if (texture2D.GetPixel(x - _padding, y - _padding).a >= OpaqueThreshold) {
							opaque.SetPixel(x, y, Color.white);
						}
					}
				}
				opaque = Erode(opaque);
			}
			return opaque;
		}
	}

	private Texture2D dilation;
	/// <summary>
	/// For Point, this is a closing (dilate, then erode) followed by an opening (erode, then
	/// dilate), which fills small gaps and removes thin specks; Bilinear adds a final dilation, so
	/// the mask ends one pixel larger, and any other mode leaves the field null.
	/// </summary>
	private Texture2D Dilation {
		get {
			if (dilation == null) {
                switch (_filterMode)
                {
                    case THFilterMode.Point:
                        dilation = Dilate(Erode(Erode(Dilate(Binary))));
                        break;
                    case THFilterMode.Bilinear:
                        dilation = Dilate(Dilate(Erode(Erode(Dilate(Binary)))));
                        break;
                }
				SaveTextureAsPng(dilation, "_dil", "");
			}
			return dilation;
		}
	}

	private Texture2D erosion;
	private Texture2D Erosion {
		get {
			if (erosion == null) {
				erosion = Erode(Dilation);
				SaveTextureAsPng(erosion, "_ero", "");
			}
			return erosion;
		}
	}

	private Texture2D edges;
	private Texture2D Edges {
		get {
			if (edges == null) {
				// Dilation minus its own erosion leaves the inner boundary ring: mask pixels that
				// have at least one background pixel among their 8 neighbours.
				edges = Substract(Dilation, Erosion);
				SaveTextureAsPng(edges, "_edg", "");
			}
			return edges;
		}
	}

	private Texture2D opaqueEdges;
	private Texture2D OpaqueEdges {
		get {
			if (opaqueEdges == null) {
                // Same ring construction applied to the opaque mask.
                opaqueEdges = Substract(Opaque, Erode(Opaque));
            }
            return opaqueEdges;
        }
    }


	private Texture2D conflicts;
	/// <summary>
	/// A copy of Edges that CreateEdgePoints paints: green for the start, yellow for dead ends, red
	/// for pixels cut from loops, and blue for duplicates.
	/// </summary>
	private Texture2D Conflicts {
		get {
			if (conflicts == null){
				conflicts = CreateTexture(Edges);
			}
			return conflicts;
		}
	}

	private Texture2D processed;
	/// <summary>
	/// Shared record of consumed pixels that is never cleared: tracing, both filter passes and
	/// FilterHoles paint white into it, and CLOSEST tracing and FilterHoles subtract it, so later
	/// passes skip earlier work.
	/// </summary>
	private Texture2D Processed {
		get {
			if (processed == null){
				processed = CreateTexture();
			}
			return processed;
		}
	}

	private Texture2D trimmed;
    /// <summary>
    /// Null when trimming returned the working texture itself.
    /// </summary>
    public Texture2D TrimmedTexture {
        get {
            return (trimmed != texture2D ? trimmed : null);
        }
    }

	/// <summary>
	/// Set by CreateInnerEdgePoints: true when the inner contour is the opaque-region outline
	/// rather than a traced hole.
	/// </summary>
	private bool isOpaqueAvailable;
	private THRect textureRect;
	/// <summary>
	/// Trim bounds within the main texture, filled in only once Binary has run.
	/// </summary>
	public THRect TextureRect {
		get {
			return textureRect;
		}
	}

    public Texture2D MainTexture
    {
        get
        {
            return mainTexture;
        }
    }

    public float AlphaThreshold
    {
        get
        {
            return alphaThreshold;
        }
        set
        {
            // Clamped to [0, 1]; a real change drops the InvertedAlphaTexture cache, but Binary
            // and the masks already built from it are not rebuilt.
            var lastVal = alphaThreshold;
            alphaThreshold = value;
            if (alphaThreshold < 0)
            {
                alphaThreshold = 0;
            }
            if (alphaThreshold > 1)
            {
                alphaThreshold = 1;
            }
            if (alphaThreshold != lastVal)
            {
                InvertedAlphaTexture = null;
            }
        }
    }

    public float OpaqueThreshold {
        get {
            return opaqueThreshold;
        }
        set {
            // Same clamping and cache rule as AlphaThreshold; the Opaque mask is not rebuilt.
            var lastVal = opaqueThreshold;
            opaqueThreshold = value;
            if (opaqueThreshold < 0) {
                opaqueThreshold = 0;
            }
            if (opaqueThreshold > 1) {
                opaqueThreshold = 1;
            }
            if (lastVal != opaqueThreshold) {
                InvertedAlphaTexture = null;
            }
        }
    }

	/// <summary>
	/// Arguments are evaluated left to right, so EdgePoints is built before InnerEdgePoints, and
	/// isOpaqueAvailable is read only after InnerEdgePoints has set it.
	/// </summary>
	public THPolygon Polygon
    {
        get
        {
			if (polygon == null) {
				polygon = new THPolygon(EdgePoints, InnerEdgePoints, isOpaqueAvailable);
			}
			return polygon;
        }
    }
			

	public Vector2 TextureSize {
		get {
			// Size of the copied main texture, unaffected by trimming.
			return new Vector2(mainTexture.width, mainTexture.height);
		}
	}

    public bool IsValid { get { return _isValid; } }
    private bool _isValid = false;

    /// <summary>
    /// Selects the outline correction and the one-pixel trim frame; nothing in this class changes
    /// it from Bilinear.
    /// </summary>
    private THFilterMode _filterMode = THFilterMode.Bilinear;
    /// <summary>
    /// Width of the black margin Binary adds on each side; it is subtracted again when contours are
    /// mapped back.
    /// </summary>
    private int _padding = 2;
    private bool _writeDebugTextures = false;

    #endregion

    #region main methods

    /// <summary>
    /// An unsupported or null texture leaves the instance with IsValid false and no texture copied.
    /// </summary>
    public THTexture(Texture2D mainTexture, bool detectHoles = true)
    {
        if (!IsTextureFormatSupported(mainTexture))
        {
            _isValid = false;
            return;
        }
        _isValid = true;
        this.mainTexture = CopyTexture(mainTexture);
		width = mainTexture.width;
		height = mainTexture.height;
		// textureFormat has to be set before CreateTexture, which builds every working texture in
		// that format; texture2D starts as an ARGB32 copy that Binary later replaces with the
		// trimmed one.
		textureFormat = TextureFormat.ARGB32;
		texture2D = CreateTexture(mainTexture);
        this.detectHoles = detectHoles;		
    }

	/// <summary>
	/// Outer contour in padded, trimmed coordinates, written only by the EdgePoints getter.
	/// </summary>
	private Vector2[] _trimmedEdgePoints;

	private Texture2D Erode(Texture2D in_tex) {
		return Morph(in_tex, THMorphOperation.EROSION);
	}

	private Texture2D Dilate(Texture2D in_tex) {	
		return Morph(in_tex, THMorphOperation.DILATION);
	}

	/// <summary>
	/// Takes the 3×3 max (dilation) or min (erosion) of the red channel; a pixel becomes white only
	/// when the result is exactly 1, so grey values count as black. The outermost row and column
	/// are never visited and stay black.
	/// </summary>
	private Texture2D Morph(Texture2D in_tex, THMorphOperation morphOperation) {
		Texture2D out_tex = CreateTexture();
		for (int y = 1; y < in_tex.height - 1; y++) {
			for (int x = 1; x < in_tex.width - 1; x++) {
				float topLeftPixel = in_tex.GetPixel((x - 1), (y - 1)).r;
				float topPixel = in_tex.GetPixel((x), (y - 1)).r;
				float topRightPixel = in_tex.GetPixel((x + 1), (y - 1)).r;
				float leftPixel = in_tex.GetPixel((x - 1), y).r;
				float centerPixel = in_tex.GetPixel(x, y).r;
				float rightPixel = in_tex.GetPixel((x + 1), y).r;
				float bottomLeftPixel = in_tex.GetPixel((x - 1), (y + 1)).r;
				float bottomPixel = in_tex.GetPixel((x), (y + 1)).r;
				float bottomRightPixel = in_tex.GetPixel((x + 1), (y + 1)).r;
				
				float op;
				switch (morphOperation) {
					case THMorphOperation.DILATION:
						op = 
							Mathf.Max(Mathf.Max(Mathf.Max(Mathf.Max(topLeftPixel, topPixel), Mathf.Max(topRightPixel, leftPixel)), 
							          Mathf.Max(Mathf.Max(centerPixel, rightPixel), Mathf.Max(bottomLeftPixel, bottomPixel))), bottomRightPixel);
						break;
					case THMorphOperation.EROSION:
						op = 
							Mathf.Min(Mathf.Min(Mathf.Min(Mathf.Min(topLeftPixel, topPixel), Mathf.Min(topRightPixel, leftPixel)), 
							          Mathf.Min(Mathf.Min(centerPixel, rightPixel), Mathf.Min(bottomLeftPixel, bottomPixel))), bottomRightPixel);
						break;
					default:
						op = 0;
						break;
				}
				if (op == 1) {
					out_tex.SetPixel(x, y, Color.white);
				} else {
					out_tex.SetPixel(x, y, Color.black);
				}
			}
		}
		return out_tex;
	}

	/// <summary>
	/// Returns a new texture equal to min_tex, with every pixel that is white in sub_tex set to
	/// black; neither input is changed.
	/// </summary>
	private Texture2D Substract(Texture2D min_tex, Texture2D sub_tex) {
		Texture2D out_tex = CreateTexture();
		for (int y = 0; y < min_tex.height; y++) {
			for (int x = 0; x < min_tex.width; x++) {
				if (sub_tex.GetPixel(x, y) == Color.white) {
					out_tex.SetPixel(x, y, Color.black);
				} else {
					out_tex.SetPixel(x, y, min_tex.GetPixel(x, y));
				}	
			}
		}
		return out_tex;
	}

	/// <summary>
	/// Unlike Substract, this writes into out_tex itself, turning pixels white wherever add_tex is
	/// white, and returns that same instance.
	/// </summary>
	private Texture2D Add(Texture2D out_tex, Texture2D add_tex) {
		for (int y = 0; y < out_tex.height; y++) {
			for (int x = 0; x < out_tex.width; x++) {
				if (add_tex.GetPixel(x, y) == Color.white) {
					out_tex.SetPixel(x, y, Color.white);
				}	
			}
		}
		return out_tex;
	}

	/// <summary>
	/// Works on a copy; loopAgain is reassigned by the second call, so the loop repeats as long as
	/// the square pass removed something.
	/// </summary>
	private Texture2D Filter(Texture2D in_tex) {
		Texture2D out_tex = CreateTexture(in_tex);
		bool loopAgain = false;
		do {
			loopAgain = FilterSingleConnectedPixels(out_tex);
			loopAgain = FilterSquareConnectedPixels(out_tex);
		} while (loopAgain);
		return out_tex;
	}

	/// <summary>
	/// Erases white pixels that have at most one white 4-neighbour, repeating full scans until one
	/// changes nothing, so a dangling line is eaten from its tip inward. Neighbours outside the
	/// texture count as black. Removed pixels are marked in Processed, and the return value tells
	/// whether anything was removed.
	/// </summary>
	private bool FilterSingleConnectedPixels(Texture2D in_tex) {
		bool loopAgain;
		bool wasProcessed = false;
		do {
			loopAgain = false;
			for (int y = 0; y < in_tex.height; y++) {
				for (int x = 0; x < in_tex.width; x++) {
					float topPixel = in_tex.GetPixel(x, y + 1).r;
					float bottomPixel = in_tex.GetPixel(x, y - 1).r;
					float centerPixel = in_tex.GetPixel(x, y).r;
					float leftPixel = in_tex.GetPixel(x - 1, y).r;
					float rightPixel = in_tex.GetPixel(x + 1, y).r;
					
					if (y + 1 >= in_tex.height) {
						topPixel = 0;	
					}
					if (y - 1 < 0) {
						bottomPixel = 0;
					}
					if (x + 1 >= in_tex.width) {
						rightPixel = 0;
					}
					if (x - 1 < 0) {
						leftPixel = 0;
					}				
					
					if (centerPixel == 1 && topPixel + bottomPixel + leftPixel + rightPixel <= 1) {
						in_tex.SetPixel(x, y, Color.black);
						Processed.SetPixel(x, y, Color.white);
						loopAgain = true;
						wasProcessed = true;
					}
				}
			}
		} while (loopAgain);
		return wasProcessed;
	}

	/// <summary>
	/// For each white 2×2 block whose lower-left pixel is (x, y), it removes every corner whose two
	/// outward 4-neighbours are both black; for (x, y) these are (x, y − 1) and (x − 1, y). Changes
	/// are made in place, so later checks in the same scan already see them. The bounds stop two
	/// short of the width and height, so x + 2 and y + 2 stay inside.
	/// </summary>
	private bool FilterSquareConnectedPixels(Texture2D in_tex) {
		bool loopAgain;
		bool wasProcessed = false;
		do {
			loopAgain = false;
			for (int y = 1; y < in_tex.height - 2; y++) {
				for (int x = 1; x < in_tex.width - 2; x++) {
					float topLeftPixel = in_tex.GetPixel(x, y - 1).r;
					float topPixel = in_tex.GetPixel(x + 1, y - 1).r;
					float leftPixel = in_tex.GetPixel(x - 1, y).r;
					float centerPixel = in_tex.GetPixel(x, y).r;
					float rightPixel = in_tex.GetPixel(x + 1, y).r;
					float topRightPixel = in_tex.GetPixel(x + 2, y).r;
					float bottomLeftPixel = in_tex.GetPixel(x - 1, y + 1).r;
					float centerBottomPixel = in_tex.GetPixel(x, y + 1).r;
					float rightBottomPixel = in_tex.GetPixel(x + 1, y + 1).r;
					float bottomRightPixel = in_tex.GetPixel(x + 2, y + 1).r;
					float bottomLeftPixel2 = in_tex.GetPixel(x, y + 2).r;
					float bottomPixel = in_tex.GetPixel(x + 1, y + 2).r;
					
					if (centerPixel + rightPixel + centerBottomPixel + rightBottomPixel == 4) {
						if (topLeftPixel + leftPixel == 0) {
							in_tex.SetPixel(x, y, Color.black);
							Processed.SetPixel(x, y, Color.white);
							wasProcessed = true;							
							loopAgain = true;
						}
						if (topPixel + topRightPixel == 0) {
							in_tex.SetPixel(x + 1, y, Color.black);
							Processed.SetPixel(x + 1, y, Color.white);
							wasProcessed = true;							
							loopAgain = true;
						}
						if (bottomLeftPixel + bottomLeftPixel2 == 0) {
							in_tex.SetPixel(x, y + 1, Color.black);
							Processed.SetPixel(x, y + 1, Color.white);
							wasProcessed = true;							
							loopAgain = true;
						}
						if (bottomRightPixel + bottomPixel == 0) {
							in_tex.SetPixel(x + 1, y + 1, Color.black);
							Processed.SetPixel(x + 1, y + 1, Color.white);
							wasProcessed = true;							
							loopAgain = true;
						}
					}
				}
			}	
		} while (loopAgain);
		return wasProcessed;
	}

	/// <summary>
	/// Keeps only pixels that can belong to holes. Starting from in_tex minus Processed, it paints
	/// into Processed the pixels reached from the outer contour and from the texture borders
	/// without crossing a contour pixel, then subtracts Processed and runs Filter.
	/// </summary>
	private Texture2D FilterHoles(Texture2D in_tex, Vector2[] edgePoints) {
		Texture2D candidates_tex = Substract(CreateTexture(in_tex), Processed);
		Texture2D edges_tex = CreateTexture(edgePoints);

		THList<THPoint> thEdgePoints = new THList<THPoint>();
		foreach (Vector2 v in edgePoints) {
			thEdgePoints.Add(new THPoint(v, -1), true);
		}
		thEdgePoints.ResetIndex();

		THPoint start = thEdgePoints.MoveNext();
		do {
			// W is the step to the next contour point, and H is that step turned a quarter turn
			// counter-clockwise and normalised, so from each point the walk goes both along the
			// contour and sideways from it.
			Vector2 currentDirectionW = (thEdgePoints.Next.Position - thEdgePoints.Current.Position);
			Vector2 currentDirectionH = new Vector2(-(thEdgePoints.Next.Position.y - thEdgePoints.Current.Position.y), (thEdgePoints.Next.Position.x - thEdgePoints.Current.Position.x)).normalized;
			
			Vector2 nextPositionH = thEdgePoints.Current.Position + currentDirectionH;
			// Marches through black pixels of the rasterised contour, stopping at the first
			// contour pixel or at the texture edge.
			while (nextPositionH.x >= 0 && nextPositionH.x < width && nextPositionH.y >= 0 && nextPositionH.y < height ) {
				if (edges_tex.GetPixel((int)nextPositionH.x, (int)nextPositionH.y) == Color.black) {
					Processed.SetPixel((int)nextPositionH.x, (int)nextPositionH.y, Color.white);
					nextPositionH = nextPositionH + currentDirectionH;
				} else {
					break;
				}
			}
			
			Vector2 nextPositionW = thEdgePoints.Current.Position + currentDirectionW;
			while (nextPositionW.x >= 0 && nextPositionW.x < width && nextPositionW.y >= 0 && nextPositionW.y < height ) {
				if (edges_tex.GetPixel((int)nextPositionW.x, (int)nextPositionW.y) == Color.black) {
					Processed.SetPixel((int)nextPositionW.x, (int)nextPositionW.y, Color.white);
					nextPositionW = nextPositionW + currentDirectionW;
				} else {
					break;
				}
			}
			
		} while (thEdgePoints.MoveNext() != start);
		
		// Scanlines from each of the four borders inward mark every pixel before the first contour
		// pixel, covering outside pixels that can be seen in a straight line from a border.
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				if (edges_tex.GetPixel((int)x, (int)y) == Color.black) {
					Processed.SetPixel((int)x, (int)y, Color.white);
				} else {
					break;
				}
			}
		}
		for (int y = 0; y < height; y++) {
			for (int x = width - 1; x >= 0; x--) {
				if (edges_tex.GetPixel((int)x, (int)y) == Color.black) {
					Processed.SetPixel((int)x, (int)y, Color.white);
				} else {
					break;
				}
			}
		}
		for (int x = 0; x < width; x++) {	
			for (int y = 0; y < height; y++) {
				if (edges_tex.GetPixel((int)x, (int)y) == Color.black) {
					Processed.SetPixel((int)x, (int)y, Color.white);
				} else {
					break;
				}
			}
		}
		for (int x = 0; x < width; x++) {	
			for (int y = height - 1; y >= 0; y--) {
				if (edges_tex.GetPixel((int)x, (int)y) == Color.black) {
					Processed.SetPixel((int)x, (int)y, Color.white);
				} else {
					break;
				}
			}
		}
		
		return Filter(Substract(candidates_tex, Processed));
	}

	/// <summary>
	/// Traces one closed 4-connected path through white pixels, marks each visited pixel in
	/// Processed and returns the points in order. It returns null when no start pixel exists, when
	/// backtracks exceed width × height, or when a point repeats. For CLOSEST, it works on a copy
	/// with Processed removed; otherwise it blackens pixels of in_tex itself.
	/// </summary>
	private Vector2[] CreateEdgePoints(Texture2D in_tex, THPolygonPath polygonPath = THPolygonPath.CLOSEST, THWinding winding = THWinding.CW) {
		
		if (polygonPath == THPolygonPath.CLOSEST) {
			in_tex = Substract(CreateTexture(in_tex), Processed);	
		}
		
		List<Vector2> positions = new List<Vector2>();
		int loopControl = 0;
		
		positions.Add(GetFirstPixelPosition(in_tex, winding));
		if (positions[0] == new Vector2(-1,-1)) {
			return null;
		}
		// The second entry is the pixel above the start, which GetFirstPixelPosition has checked
		// is white, so the first heading is (0, 1).
		positions.Add(positions[0] + new Vector2(0, 1));
		Conflicts.SetPixel((int)positions[0].x, (int)positions[0].y, Color.green);
		
		
		while(positions.Count > 1) {
			
			Vector2 currentPosition = positions[positions.Count - 1];
			Vector2 previousPosition = positions[positions.Count - 2];
			Processed.SetPixel ((int)currentPosition.x, (int)currentPosition.y, Color.white);
			
			Matrix4x4 transformationMatrix = new Matrix4x4();
			Vector2 foundPixel = new Vector2(-1,-1);
			
			Vector2 vectTangent = currentPosition - previousPosition;
			Vector2 vectHere = currentPosition + new Vector2(vectTangent.x, vectTangent.y); 
			
			// These rows turn the heading (tx, ty) into (ty, −tx): heading (0, 1) gives (1, 0), a
			// right turn. The second matrix gives (−ty, tx), a left turn.
			transformationMatrix.SetRow(0, new Vector4(0, 1, 0, 0));
            transformationMatrix.SetRow(1, new Vector4(-1, 0, 0, 0));
			transformationMatrix.SetRow(2, Vector4.zero);
			transformationMatrix.SetRow(3, Vector4.zero);
			Vector2 vectOrtho = currentPosition + new Vector2(transformationMatrix.MultiplyVector(vectTangent).x, transformationMatrix.MultiplyVector(vectTangent).y);
			
			transformationMatrix.SetRow(0, new Vector4(0, -1, 0, 0));
            transformationMatrix.SetRow(1, new Vector4(1, 0, 0, 0));
			transformationMatrix.SetRow(2, Vector4.zero);
			transformationMatrix.SetRow(3, Vector4.zero);
			Vector2 vectOrtho2 = currentPosition + new Vector2(transformationMatrix.MultiplyVector(vectTangent).x, transformationMatrix.MultiplyVector(vectTangent).y);
			
			// CLOSEST tries right, then straight, then left; WIDEST tries left, then straight,
			// then right.
			if (polygonPath == THPolygonPath.CLOSEST) {
				if (in_tex.GetPixel((int)vectOrtho.x, (int)vectOrtho.y).r == 1) {
					foundPixel = vectOrtho;
				} else if (in_tex.GetPixel((int)vectHere.x, (int)vectHere.y).r == 1) {
					foundPixel = vectHere;
				} else if (in_tex.GetPixel((int)vectOrtho2.x, (int)vectOrtho2.y).r == 1) {
					foundPixel = vectOrtho2;
				}
			} else {
				if (in_tex.GetPixel((int)vectOrtho2.x, (int)vectOrtho2.y).r == 1) {
					foundPixel = vectOrtho2;
				} else if (in_tex.GetPixel((int)vectHere.x, (int)vectHere.y).r == 1) {
					foundPixel = vectHere;
				} else if (in_tex.GetPixel((int)vectOrtho.x, (int)vectOrtho.y).r == 1) {
					foundPixel = vectOrtho;
				}
			}
			
			// At a dead end it blackens and drops the current pixel, so the next round continues
			// from the previous one; if this backtracks down to the start alone, the loop ends and
			// a one-point path is returned.
			if (foundPixel == new Vector2(-1,-1)) {
				if (loopControl++ < width * height) {
					in_tex.SetPixel((int)currentPosition.x, (int)currentPosition.y, Color.black);
					Conflicts.SetPixel((int)currentPosition.x, (int)currentPosition.y, Color.yellow);
					positions.Remove(currentPosition);
					continue;
				} else {
					Debug.LogError("Polygon could not be created because Edge contains gaps");
					return null;
				}
			} else if (foundPixel != positions[0]) {
				positions.Add(foundPixel);
				int indexFoundPosition = positions.IndexOf(foundPixel);
				int currentFoundPosition = positions.Count - 1;
				
				if (indexFoundPosition < currentFoundPosition) {
					positions.RemoveAt(currentFoundPosition--);
					while (indexFoundPosition < currentFoundPosition) {
						in_tex.SetPixel((int)positions[currentFoundPosition].x, (int)positions[currentFoundPosition].y, Color.black);
						Conflicts.SetPixel((int)positions[currentFoundPosition].x, (int)positions[currentFoundPosition].y, Color.red);
						positions.RemoveAt(currentFoundPosition--);
					}
				}
			} else {
				// Reaching the start point closes the contour; the start is not appended again.
				break;
			}
		}
		
		// Any point still listed twice makes the whole result null; the extra copies are removed
		// only so they can be marked blue in Conflicts.
		bool invalidResult = false;
		for (int i = 0; i < positions.Count; i++) {
			Vector2 currentPosition = positions[i];
			bool modified = false;
			while (positions.IndexOf(currentPosition) != positions.LastIndexOf(currentPosition)) {
				modified = true;
				invalidResult = true;
				
				positions.RemoveAt(positions.LastIndexOf(currentPosition));
			}
			if (modified) {
				Conflicts.SetPixel((int)currentPosition.x, (int)currentPosition.y, Color.blue);
			}
		}
		
		if (!invalidResult) {
			return positions.ToArray();
		} else {
			Debug.LogError("Polygon could not be created because Edge contains duplicate points");
			return null;
		}
	}

	private List<Vector2[]> CreateInnerEdgePoints(Texture2D in_tex) {
		if (EdgePoints == null) {
			return null;
		}
		List<Vector2[]> innerEdgePoints = new List<Vector2[]>();
		// FilterHoles needs the untranslated contour because in_tex is in the padded, trimmed
		// space.
		in_tex = FilterHoles(in_tex, _trimmedEdgePoints);
		// Each round traces one hole counter-clockwise in two passes, then removes what was
		// consumed; a hole shorter than minHoleLength points is traced but not kept.
		while (ContainsPoints(in_tex)) {
			// With detectHoles off, no hole is traced, and the opaque outline below is used
			// instead.
			if (!detectHoles) {
				break;
			}
			Vector2[] points = CreateEdgePoints(in_tex, THPolygonPath.CLOSEST, THWinding.CCW);
			points = points == null ? null : CreateEdgePoints(CreateTexture(points), THPolygonPath.WIDEST, THWinding.CCW);

			if (points != null && points.Length >= minHoleLength) {
				innerEdgePoints.Add(points);
			}
			in_tex = Filter(Substract(in_tex, Processed));
		}
		// With no holes kept, the outline of the opaque region becomes the single inner contour
		// and isOpaqueAvailable flags it; if its first trace fails, the method returns null.
		if (innerEdgePoints.Count == 0) {
			SaveTextureAsPng(OpaqueEdges, "_opa", "");
			Vector2[] points = CreateEdgePoints(OpaqueEdges, THPolygonPath.CLOSEST, THWinding.CCW);
			if (points != null) {
				SaveTextureAsPng(CreateTexture(points), "_opa1", "");
				points = CreateEdgePoints(CreateTexture(points), THPolygonPath.WIDEST, THWinding.CCW);
				if (points != null) {
					SaveTextureAsPng(CreateTexture(points), "_opa2", "");
				}
			} else {
				return null;
			}
			if (points != null && points.Length >= minHoleLength) {
				innerEdgePoints.Add(points);
				isOpaqueAvailable = true;
			}
		} else {
			isOpaqueAvailable = false;
		}
		return innerEdgePoints;
	}

	/// <summary>
	/// Pixel-by-pixel copy into ARGB32 at the source's own size, independent of the width and
	/// height fields.
	/// </summary>
	private Texture2D CopyTexture(Texture2D in_tex) {
		Texture2D out_tex = new Texture2D(in_tex.width, in_tex.height, TextureFormat.ARGB32, false);
		for (int y = 0; y < in_tex.height; y++) {
			for (int x = 0; x < in_tex.width; x++) {
				out_tex.SetPixel(x, y, in_tex.GetPixel(x, y));
			}
		}
		out_tex.Apply();
		SaveTextureAsPng(out_tex, "main", "");
		return out_tex;
	}

	/// <summary>
	/// Creates a new texture at the current width and height, black when in_tex is null and
	/// otherwise copied pixel for pixel at the same coordinates, so its size follows whatever
	/// Binary has set.
	/// </summary>
	private Texture2D CreateTexture(Texture2D in_tex = null) {
		Texture2D out_tex = new Texture2D(width, height, textureFormat, false);
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				if (in_tex == null) {
					out_tex.SetPixel(x, y, Color.black);
				} else {
					out_tex.SetPixel(x, y, in_tex.GetPixel(x, y));
				}
			}
		}
		out_tex.Apply();
		return out_tex;
	}

	/// <summary>
	/// Fills with the given colour, transparent black by default, at the given size or the current
	/// one.
	/// </summary>
	private Texture2D CreateEmptyTexture(Color? color = null, int? width = null, int? height = null) {
		Color col = color == null ? Color.clear : (Color)color;
        int w = width == null ? this.width : (int)width;
		int h = height == null ? this.height : (int)height;
		Texture2D out_tex = new Texture2D(w, h, textureFormat, false);
		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w; x++) {
				out_tex.SetPixel(x, y, col);
			}
		}
		out_tex.Apply();
		return out_tex;
	}

    /// <summary>
    /// Copies in_tex into the middle of a black texture that is padding pixels larger on every
    /// side; callers widen width and height themselves.
    /// </summary>
    private Texture2D CreatePaddedTexture(Texture2D in_tex, int padding) {
        int outWidth = in_tex.width + padding * 2;
        int outHeight = in_tex.height + padding * 2;
        Texture2D out_tex = CreateEmptyTexture(Color.black, outWidth, outHeight);
        for (int y = 0; y < in_tex.height; y++) {
            for (int x = 0; x < in_tex.width; x++) {
                out_tex.SetPixel(x + padding, y + padding, in_tex.GetPixel(x, y));
            }
        }
        out_tex.Apply();
        return out_tex;
    }

	/// <summary>
	/// Rasterises points as white pixels on black, truncating each coordinate to a pixel index.
	/// </summary>
	private Texture2D CreateTexture(Vector2[] points) {
		Texture2D out_tex = CreateTexture();
		foreach (Vector2 v in points) {
			out_tex.SetPixel((int)v.x, (int)v.y, Color.white);
		}
		return out_tex;
	}

	/// <summary>
	/// Finds a start pixel for tracing. CW scans rows upward, left to right, and accepts a white
	/// pixel whose right and upper neighbours are white and whose upper-right neighbour is black;
	/// CCW scans each row right to left and mirrors the test. A white pixel that fails is blackened
	/// in in_tex and the scan restarts; (−1, −1) means no candidate.
	/// </summary>
	private Vector2 GetFirstPixelPosition(Texture2D in_tex, THWinding winding) {
		if (winding == THWinding.CW) {
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) { // moving from left to right
					if (in_tex.GetPixel(x, y) == Color.white) {
					  // WHITE - WHITE
					  // WHITE - BLACK
					  if (in_tex.GetPixel(x + 1, y) == Color.white && in_tex.GetPixel(x, y + 1) == Color.white && in_tex.GetPixel(x + 1, y + 1) == Color.black) {
						return new Vector2 (x, y);
					  }
					  // else move to the next pixel to the right and start again
					  in_tex.SetPixel(x, y, Color.black);
					  return GetFirstPixelPosition(in_tex, winding);
					}
				}
			}
			return new Vector2(-1,-1);
		} else {
			for (int y = 0; y < height; y++) {
				for (int x = width - 1; x >= 0; x--) { // moving from right to left
					if (in_tex.GetPixel(x, y) == Color.white) {
					  // WHITE - WHITE
					  // BLACK - WHITE
					  if (in_tex.GetPixel(x - 1, y) == Color.white && in_tex.GetPixel(x, y + 1) == Color.white && in_tex.GetPixel(x - 1, y + 1) == Color.black) {
						return new Vector2 (x, y);
					  }
					  // else move to the next pixel to the left and start again
					  in_tex.SetPixel(x, y, Color.black);
					  return GetFirstPixelPosition(in_tex, winding);
					}
				}
			}
			return new Vector2(-1,-1);
		}
	}

	/// <summary>
	/// True as soon as any pixel is white.
	/// </summary>
	private bool ContainsPoints(Texture2D in_tex) {
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) { // moving from left to right
				if (in_tex.GetPixel(x, y) == Color.white) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the path step by step from the start plus (0, 1), keeping the start itself only for
	/// CW. At each point, the z of Cross(next step, previous step) chooses the case: positive adds
	/// the previous step and then the next, zero adds only the next, and negative adds nothing.
	/// Previous (0, 1) and next (1, 0) give z = 1, so two points are added; points already listed
	/// are skipped.
	/// </summary>
	private Vector2[] CorrectEdgePoints(Vector2[] edgePoints, THWinding winding) {
		List<THPoint> thPoints = new List<THPoint>();
		foreach (Vector2 p in edgePoints) {
			thPoints.Add(new THPoint(p, -1));
		}
		THList<THPoint> thEdgePoints = new THList<THPoint>(thPoints);
		THPoint start = thEdgePoints.MoveNext();
		Vector2 currentPoint = start.Position;
		
		List<Vector2> newPoints = new List<Vector2>();
		
		if (winding == THWinding.CW) {
			newPoints.Add(currentPoint);
		}
		newPoints.Add (currentPoint + new Vector2(0, 1));
		
		// Walks from start.Next until it comes back to start, so Next has to wrap from the last
		// point to the first.
		for (THPoint point = start.Next; point != start; point = point.Next) {
			
			Vector2 vectorNext = (point.Next.Position - point.Position);
			Vector2 vectorCurrent = (point.Position - point.Prev.Position);
			
			float d = Vector3.Cross(vectorNext, vectorCurrent).z;
			if (d > 0) {
				Vector2 point1 = newPoints[newPoints.Count - 1] + (point.Position - point.Prev.Position);
				if (!newPoints.Contains(point1)) {
					newPoints.Add (point1);
				}
			}
			
			if (d >= 0) {
				Vector2 point2 = newPoints[newPoints.Count - 1] + (point.Next.Position - point.Position);
				if (!newPoints.Contains(point2)) {
					newPoints.Add (point2);
				}
			}
		}
		
		return newPoints.ToArray();
	}

	/// <summary>
	/// Replays the steps between consecutive points from the start shifted by (0.5, 0.5). Because
	/// traced paths begin with a (0, 1) step, the result is the input moved by half a pixel, and
	/// the final step back to the start is skipped because that point is already listed.
	/// </summary>
	private Vector2[] CorrectEdgePointsBorder(Vector2[] edgePoints, THWinding winding) {
		List<THPoint> thPoints = new List<THPoint>();
		foreach (Vector2 p in edgePoints) {
			thPoints.Add(new THPoint(p, -1));
		}
		THList<THPoint> thEdgePoints = new THList<THPoint>(thPoints);
		THPoint start = thEdgePoints.MoveNext();
		Vector2 currentPoint = new Vector2(start.Position.x + 0.5F, start.Position.y + 0.5F);
		
		List<Vector2> newPoints = new List<Vector2>();
		
		newPoints.Add(currentPoint);
		newPoints.Add (currentPoint + new Vector2(0, 1));
		
		for (THPoint point = start.Next; point != start; point = point.Next) {
			Vector2 point2 = newPoints[newPoints.Count - 1] + (point.Next.Position - point.Position);
            if (!newPoints.Contains(point2))
            {
					newPoints.Add (point2);
				}
		}
		
		return newPoints.ToArray();
	}
        
    private void SaveTextureAsPng(Texture texture, string fileName, string path = "") {
	}
	
	
    /// <summary>
    /// Null counts as unsupported; the seven listed formats are the ones the other static methods
    /// accept.
    /// </summary>
    public static bool IsTextureFormatSupported(Texture2D texture) {
        if (texture == null) {
			return false;
		}
		return  texture.format == TextureFormat.ARGB32 ||
			    texture.format == TextureFormat.ARGB4444 ||
			    texture.format == TextureFormat.DXT1 ||
			    texture.format == TextureFormat.DXT5 ||
			    texture.format == TextureFormat.RGB24 ||
                texture.format == TextureFormat.RGB565 ||
                texture.format == TextureFormat.RGBA32;
	}



    /// <summary>
    /// Crops inTex to the columns and rows holding pixels with alpha strictly above alphaThreshold,
    /// adding a one-pixel frame for Bilinear, and returns the bounds. Unsupported formats get a
    /// warning, the untouched texture and a full-size rect.
    /// </summary>
    public static THRect TrimTexture(Texture2D inTex, out Texture2D outTex, float alphaThreshold, THFilterMode filterMode) {
        if (!IsTextureFormatSupported(inTex)) {
            Debug.LogWarning("texture format of " + inTex.name + " cannot be processed");
            outTex = inTex;
            return new THRect(0, inTex.width, 0, inTex.height);
        }

        Vector2 left = Vector2.zero, right = Vector2.zero, top = Vector2.zero, bottom = Vector2.zero;

        // Each scan keeps its last hit: this one ends with bottom.x as the largest content x, the
        // next with top.x as the smallest, then right.y as the largest y and left.y as the
        // smallest. With no content, all four stay at zero.
        for (int width = 0; width < inTex.width; width++) { // moving from left to right
            for (int height = 0; height < inTex.height; height++) {
                if (inTex.GetPixel(width, height).a > alphaThreshold) {
                    bottom = new Vector2(width, height);
                }
            }
        }
        for (int width = inTex.width - 1; width >= 0; width--) { // from right to left
            for (int height = 0; height < inTex.height; height++) {
                if (inTex.GetPixel(width, height).a > alphaThreshold) {
                    top = new Vector2(width, height);
                }
            }
        }
        for (int height = 0; height < inTex.height; height++) { // moving from bottom to top
            for (int width = 0; width < inTex.width; width++) {
            	if (inTex.GetPixel(width, height).a > alphaThreshold) {
            		right = new Vector2(width, height);
            	}
            }
        }
        for (int height = inTex.height - 1; height >= 0; height--) { // top to bottom
            for (int width = 0; width < inTex.width; width++) {
            	if (inTex.GetPixel(width, height).a > alphaThreshold) {
            		left = new Vector2(width, height);
            	}
            }
        }
		
	    // Content in columns 3 to 7 with Bilinear gives fromX 2, toX 8 and newWidth 7.
	    int padding = filterMode == THFilterMode.Point ? 0 : 1;
	    int fromX = (int)top.x - padding;
	    int toX = (int)bottom.x + padding;
	    int fromY = (int)left.y - padding;
	    int toY = (int)right.y + padding;
	    int newWidth = toX - fromX + 1;
	    int newHeight = toY - fromY + 1;
	    // With Bilinear, content touching two opposite edges makes the framed size exceed the
	    // source, which throws.
	    if (newWidth > inTex.width || newHeight > inTex.height) {
	    	throw new Exception("texture must have a transparent border of 1px");
	    }

        // ARGB32, Alpha8, RGB24 and RGBA32 are kept as they are; any other supported format is
        // written as ARGB32.
        TextureFormat textureFormat = inTex.format == TextureFormat.ARGB32 || inTex.format == TextureFormat.Alpha8 || inTex.format == TextureFormat.RGB24 || inTex.format == TextureFormat.RGBA32 ? inTex.format : TextureFormat.ARGB32;
        outTex = new Texture2D(newWidth, newHeight, textureFormat, false);
        for (int y = 0; y < newHeight; y++) {
			for (int x = 0; x < newWidth; x++) {
				outTex.SetPixel(x, y, inTex.GetPixel(x + fromX, y + fromY));
			}
		}
	    // The one-pixel frame repeats the colour of the pixel just inside it with alpha 0.001,
	    // each corner taking its diagonal neighbour; with an AlphaThreshold of 0, such frame
	    // pixels count as solid in Binary.
	    if (filterMode == THFilterMode.Bilinear) {
			Color col;
            float alpha = 0.001f;
	    	for (int width = 1; width < outTex.width - 1; width++) {
				col = outTex.GetPixel(width, 1);
		    	col.a = alpha;
		    	outTex.SetPixel(width, 0, col);
				col = outTex.GetPixel(width, outTex.height - 2);
		    	col.a = alpha;
		    	outTex.SetPixel(width, outTex.height - 1, col);
	    	}
	    	for (int height = 1; height < outTex.height - 1; height++) {
				col = outTex.GetPixel(1, height);
		    	col.a = alpha;
		    	outTex.SetPixel(0, height, col);
				col = outTex.GetPixel(outTex.width - 2, height);
		    	col.a = alpha;
		    	outTex.SetPixel(outTex.width - 1, height, col);
	    	}
			col = outTex.GetPixel(1, 1);
	    	col.a = alpha;
	    	outTex.SetPixel(0, 0, col);
			col = outTex.GetPixel(1, outTex.height - 2);
	    	col.a = alpha;
	    	outTex.SetPixel(0, outTex.height - 1, col);
			col = outTex.GetPixel(outTex.width - 2, 1);
	    	col.a = alpha;
	    	outTex.SetPixel(outTex.width - 1, 0, col);
			col = outTex.GetPixel(outTex.width - 2, outTex.height - 2);
	    	col.a = alpha;
	    	outTex.SetPixel(outTex.width - 1, outTex.height - 1, col);
	    }
        outTex.Apply();
        // The +1 on width and height matches the +1 in newWidth and newHeight, so the rect reports
        // the cropped texture's size.
        THRect trimRect = new THRect(fromX, toX, fromY, toY);
        trimRect.width += 1;
        trimRect.height += 1;
        return trimRect;
	}

    /// <summary>
    /// Crops sourceTexture to rect with a block GetPixels and SetPixels copy starting at (x1, y1).
    /// An unsupported format, or a rect that is not strictly smaller than the source in both
    /// dimensions, returns the source itself.
    /// </summary>
    public static Texture2D CreateTextureFromRect(Texture2D sourceTexture, THRect rect) {
	    if (!IsTextureFormatSupported(sourceTexture) || (int)rect.width >= sourceTexture.width || (int)rect.height >= sourceTexture.height) {
		    return sourceTexture;
        }
        TextureFormat textureFormat = sourceTexture.format == TextureFormat.ARGB32 || sourceTexture.format == TextureFormat.Alpha8 || sourceTexture.format == TextureFormat.RGB24 || sourceTexture.format == TextureFormat.RGBA32 ? sourceTexture.format : TextureFormat.ARGB32;

        Texture2D partTexture = new Texture2D((int)rect.width, (int)rect.height, textureFormat, false);
        partTexture.SetPixels(sourceTexture.GetPixels((int)rect.x1, (int)rect.y1, (int)rect.width, (int)rect.height));
        partTexture.Apply();
	    return partTexture;
    }


    #endregion

}
