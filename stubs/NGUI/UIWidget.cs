// Stand-in for NGUI's UIWidget: a rectangle of width x height pixels around its pivot, with depth, color and alpha.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { Left, Center, Right }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected Material mMat;

	[SerializeField] AspectRatioSource mKeep = AspectRatioSource.Free;
	[SerializeField] float mAspect = 1f;

	public int width
	{
		get { return mWidth; }
		set { SetSize(value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(value / mAspect) : mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetSize(keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(value * mAspect) : mWidth, value); }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public virtual Material material { get { return mMat; } set { mMat = value; } }

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// Pivot as stored: changing it leaves the transform where it is, so the rectangle moves.
	public Pivot rawPivot { get { return mPivot; } set { mPivot = value; } }

	/// Pivot that keeps the rectangle in place: the transform moves onto the new pivot point.
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector2 before = PivotOffset(mPivot);
			Vector2 after = PivotOffset(value);
			mPivot = value;
			Vector3 s = transform.localScale;
			Vector3 p = transform.localPosition;
			p.x += (after.x - before.x) * mWidth * s.x;
			p.y += (after.y - before.y) * mHeight * s.y;
			transform.localPosition = p;
		}
	}

	public AspectRatioSource keepAspectRatio
	{
		get { return mKeep; }
		set { mKeep = value; ApplyAspect(); }
	}

	/// Width divided by height; kept when keepAspectRatio is not Free.
	public float aspectRatio
	{
		get { return mKeep == AspectRatioSource.Free ? (float)mWidth / mHeight : mAspect; }
		set { mAspect = value; ApplyAspect(); }
	}

	void ApplyAspect ()
	{
		if (mKeep == AspectRatioSource.BasedOnWidth) SetSize(mWidth, Mathf.RoundToInt(mWidth / mAspect));
		else if (mKeep == AspectRatioSource.BasedOnHeight) SetSize(Mathf.RoundToInt(mHeight * mAspect), mHeight);
		else mAspect = (float)mWidth / mHeight;
	}

	public void SetDimensions (int w, int h)
	{
		if (mKeep == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / mAspect);
		else if (mKeep == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * mAspect);
		SetSize(w, h);
	}

	void SetSize (int w, int h)
	{
		mWidth = Mathf.Max(2, w);
		mHeight = Mathf.Max(2, h);
		if (mKeep == AspectRatioSource.Free) mAspect = (float)mWidth / mHeight;
	}

	/// The pivot's place in the rectangle (0..1 from the left and from the bottom).
	static Vector2 PivotOffset (Pivot p)
	{
		return new Vector2(p == Pivot.Left ? 0f : p == Pivot.Right ? 1f : 0.5f, 0.5f);
	}

	protected override void OnAnchor (float? left, float? right, float? bottom, float? top)
	{
		Vector2 o = PivotOffset(mPivot);
		Vector3 s = transform.localScale, p = transform.localPosition;
		float sx = s.x == 0f ? 1f : s.x, sy = s.y == 0f ? 1f : s.y;
		int w = mWidth, h = mHeight;
		if (left.HasValue && right.HasValue) w = Mathf.RoundToInt((right.Value - left.Value) / sx);
		if (bottom.HasValue && top.HasValue) h = Mathf.RoundToInt((top.Value - bottom.Value) / sy);
		if (mKeep == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / mAspect);
		else if (mKeep == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * mAspect);
		SetSize(w, h);
		p.x = PlaceAxis(left, right, o.x, mWidth * sx, p.x);
		p.y = PlaceAxis(bottom, top, o.y, mHeight * sy, p.y);
		transform.localPosition = p;
	}

	/// Pivot coordinate along one axis for anchored edges (lo/hi) and a span; both edges keep their middle.
	static float PlaceAxis (float? lo, float? hi, float pivot, float span, float current)
	{
		if (lo.HasValue && hi.HasValue) return (lo.Value + hi.Value) * 0.5f + (pivot - 0.5f) * span;
		if (lo.HasValue) return lo.Value + pivot * span;
		if (hi.HasValue) return hi.Value - (1f - pivot) * span;
		return current;
	}
}
