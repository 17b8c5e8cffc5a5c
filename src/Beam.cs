/*
 * Draws a short-lived beam made of several strands, each a LineRenderer, between two points. Init
 * takes the end points and a level. It switches off strands whose level range excludes that level,
 * sets up the rest, lays out their points through SetPoints, and destroys the object once the
 * slowest strand has faded. Each Update fades the strands' alpha and, on a fixed interval,
 * advances and rebuilds the wave-shaped strands. When the beam follows a transform, Update also
 * shifts both ends by how far that transform has moved since Init. SetNumPoints and MulNumPoints
 * take effect only if called before Init, because Init sizes the vertex count.
 */
using UnityEngine;


public class Beam : MonoBehaviour 
{
	public enum BeamType
	{
		STRAIGHT,
		VSIN,
		HSIN,
		NOISE,
		SPIRAL
	}

	[System.Serializable]
	public class BeamLine
	{
		public int minLevel;
		public int maxLevel;
		public LineRenderer lineRenderer;
		public int numPoints;
		public BeamType beamType = BeamType.STRAIGHT;
		public float beamParameter;
		public float beamPeriod;
		public float beamMagnitude;
		public float beamChangeRate;
		public float beamUpdateFrequency;
		public Color startColor;
		public Color endColor;
		public float startWidth;
		public float endWidth;
		public float fadeDuration;
		public bool startSkinny = true;
	
		/// <summary>
		/// World-space shift added to both end points in SetPoints; it is zero unless SetOffset is
		/// called.
		/// </summary>
		Vector3 offset = Vector3.zero;
	public void SetOffset(Vector3 offset)
	{
		this.offset = offset;
	}
	public Vector3 GetOffset()
	{
		return offset;
	}
		private float fadeSpeed;
	public void SetFadeSpeed(float fs)
	{
		fadeSpeed = fs;
	}
	public float FadeSpeed()
	{
		return fadeSpeed;
	}
		private float nextUpdate;
	public void SetNextUpdate(float nu)
	{
		nextUpdate = nu;
	}
	public float NextUpdate()
	{
		return nextUpdate;
	}
		/// <summary>
		/// Set by Init when the level is out of range; the strand's LineRenderer is then destroyed,
		/// so SetPoints and Update must not touch it.
		/// </summary>
		private bool skip;
	public void SetSkip(bool val)
	{
		skip = val;
	}
	public bool Skip()
	{
		return skip;
	}
	}
	public BeamLine[] beamLines;
	public bool followPlayer;
	
	private Vector3 startPos, endPos;
	
	/// <summary>
	/// Random phase in [0,1] shared by all strands of this beam, so its waves line up with each
	/// other but differ from other beams.
	/// </summary>
	private float offset;
	/// <summary>
	/// Unit vector perpendicular to both the beam and world up; it is zero for a perfectly vertical
	/// beam, since the cross product of parallel vectors is zero.
	/// </summary>
	private Vector3 horizontalBasis;

	/// <summary>
	/// Used only when following: the followed transform's position at Init and the original end
	/// points, which Update translates.
	/// </summary>
	private Vector3 startOffset, startP0, startP1;
	private Transform pt;
	
	public void SetNumPoints(int numPoints)
	{
		for (int i = 0; i < beamLines.Length; i++)
		{
			// At least 2 points, because SetPoints divides by numPoints-1.
			beamLines[i].numPoints = numPoints < 2 ? 2 : numPoints;
		}
	}
	public void MulNumPoints(float mul)
	{
		for (int i = 0; i < beamLines.Length; i++)
		{
			// Truncates toward zero: 10 points times 0.35 gives 3, and 10 times 0.1 gives 1, which
			// is then raised to 2.
			int numPoints = (int)(beamLines[i].numPoints * mul);
			beamLines[i].numPoints = numPoints < 2 ? 2 : numPoints;
		}
	}

	public void Init(Vector3 p0, Vector3 p1, int level = 0, Transform pt = null)
	{
		Debug.Log("init beam");

		startPos = p0;
		endPos = p1;
		this.pt = pt;

		if (followPlayer)
		{
			if (pt != null)
			{
				startOffset = pt.position;
				startP0 = p0;
				startP1 = p1;
			}
			else
			{
				// With nothing to follow, following is turned off for the beam's whole life.
				followPlayer = false;
			}
		}
	
		float maxFadeDuration = 0;

		offset = Random.Range(0f,1f);
		horizontalBasis = Vector3.Cross(Vector3.up, p1-p0).normalized;

		for (int i = 0; i < beamLines.Length; i++)
		{
			BeamLine bl = beamLines[i];

			// Example: a strand with minLevel 1 and maxLevel 3 is skipped at level 0.
			if (bl.minLevel > level || bl.maxLevel < level)
			{
				bl.SetSkip(true);
				Destroy(bl.lineRenderer);
				continue;
			}
			else
			{
				bl.SetSkip(false);
			}

			// Alpha lost per second, chosen so the more opaque end reaches zero at fadeDuration;
			// alpha 0.8 over 0.4 seconds gives 2 per second.
			bl.SetFadeSpeed(Mathf.Max(bl.startColor.a,  bl.endColor.a) / bl.fadeDuration);
			maxFadeDuration = Mathf.Max(maxFadeDuration, bl.fadeDuration);

			LineRenderer lineRenderer = bl.lineRenderer;
			lineRenderer.SetColors(bl.startColor, bl.endColor);
			lineRenderer.SetWidth(bl.startWidth, bl.endWidth);

			// set sorting order so they draw in the right order
			lineRenderer.sortingOrder = -i;

			int points = (bl.numPoints >= 2 ? bl.numPoints : 2);
			lineRenderer.SetVertexCount(points);
			bl.numPoints = points;

			bl.SetNextUpdate(Time.time + bl.beamUpdateFrequency);

			SetPoints(bl);
		}

		// The object lives as long as its slowest active strand; if every strand is skipped, the
		// delay is zero.
		Destroy(this.gameObject, maxFadeDuration);
	}
	private void SetPoints(BeamLine bl)
	{
		if (bl.Skip()) return;

		LineRenderer lineRenderer = bl.lineRenderer;
		int numPoints = bl.numPoints;
		for (int i = 0; i < numPoints; i++)
		{
			// u runs from 0 to 1 inclusive; with 5 points it takes the values 0, 0.25, 0.5, 0.75
			// and 1.
			float u = (float)i / (numPoints-1);
			Vector3 p = Vector3.Lerp(startPos+bl.GetOffset(), endPos+bl.GetOffset(), u);
			if (bl.beamType != BeamType.STRAIGHT)
			{
				switch (bl.beamType)
				{
				case BeamType.HSIN:
					// With startSkinny, the amplitude ramps up over the first fifth of the beam:
					// at u=0.1 it is half the magnitude, and from u=0.2 on it is full.
					p += bl.beamMagnitude * (bl.startSkinny ? Mathf.Min(1f, u*5f) : 1f) * Mathf.Sin((u + offset + bl.beamParameter) * bl.beamPeriod * Mathf.PI * 2) * horizontalBasis;
					break;
				case BeamType.VSIN:
					p += bl.beamMagnitude * (bl.startSkinny ? Mathf.Min(1f,u*5f) : 1f) * Mathf.Sin((u + offset + bl.beamParameter) * bl.beamPeriod * Mathf.PI * 2) * Vector3.up;
					break;
				case BeamType.NOISE:
					// The noise is re-rolled on every rebuild; here startSkinny scales the
					// amplitude linearly along the whole length.
					p += Random.Range(-bl.beamMagnitude, bl.beamMagnitude) * (bl.startSkinny ? u : 1) * horizontalBasis;
					break;
				case BeamType.SPIRAL:
					// Sine on the up axis and cosine on the horizontal axis trace a circle of
					// radius beamMagnitude around the beam's axis.
					p += bl.beamMagnitude * (bl.startSkinny ? Mathf.Min(1f,u*5f) : 1f) * Mathf.Sin((u + offset + bl.beamParameter) * bl.beamPeriod * Mathf.PI * 2) * Vector3.up;
					p += bl.beamMagnitude * (bl.startSkinny ? Mathf.Min(1f,u*5f) : 1f) * Mathf.Cos((u + offset + bl.beamParameter) * bl.beamPeriod * Mathf.PI * 2) * horizontalBasis;
					break;
				default:
					break;
				}
			}
			lineRenderer.SetPosition(i, p);
		}
	}

	void Update ()
	{
        if (GameData.gameState == GameState.PAUSED)
            return;

		if (followPlayer && pt != null)
		{
			// Translation since Init: if the transform moved from z=0 to z=2, both ends shift 2
			// units forward.
			Vector3 offset = pt.position - startOffset;
			startPos = startP0 + offset;
			endPos = startP1 + offset;
		}

		for (int i = 0; i < beamLines.Length; i++)
		{
			BeamLine bl = beamLines[i];

			if (bl.Skip()) continue;

			LineRenderer lineRenderer = bl.lineRenderer;
	
			// The faded colour is stored back on the strand, so each frame subtracts from the
			// previous frame's alpha.
			Color newStartColor = new Color(bl.startColor.r, bl.startColor.g, bl.startColor.b, bl.startColor.a - Time.deltaTime * bl.FadeSpeed());
			Color newEndColor = new Color(bl.endColor.r, bl.endColor.g, bl.endColor.b, bl.endColor.a - Time.deltaTime * bl.FadeSpeed());
			lineRenderer.SetColors(newStartColor, newEndColor);
			bl.startColor = newStartColor;
			bl.endColor = newEndColor;

			if (bl.beamType != BeamType.STRAIGHT && bl.beamChangeRate != 0 && Time.time >= bl.NextUpdate())
			{
				// The parameter grows by the interval times the rate, so the phase moves at
				// beamChangeRate per second whatever the interval; a rate of 2 with an interval of
				// 0.05 adds 0.1 per rebuild.
				bl.beamParameter += bl.beamUpdateFrequency * bl.beamChangeRate;
				SetPoints(bl);
				bl.SetNextUpdate(Time.time + bl.beamUpdateFrequency);
			}
			else if (followPlayer && pt != null && (bl.beamType == BeamType.STRAIGHT || bl.beamChangeRate == 0))
			{
				// A shape that is never rebuilt is redrawn each frame where the beam has followed to.
				SetPoints(bl);
			}
		}
	}
}
