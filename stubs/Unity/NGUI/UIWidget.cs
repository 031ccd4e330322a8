// Stand-in for NGUI's UIWidget (a sized, coloured rectangle with a centre pivot; geometry filled on change, not drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts,
		BetterList<Vector2> uvs, BetterList<Color> cols);

	public OnPostFillCallback onPostFill;

	protected Color mColor = Color.white;

	int _width = 100;
	int _height = 100;
	int _depth;
	Material _material;

	readonly BetterList<Vector3> _verts = new BetterList<Vector3>();
	readonly BetterList<Vector2> _uvs = new BetterList<Vector2>();
	readonly BetterList<Color> _cols = new BetterList<Color>();

	public Color color
	{
		get { return mColor; }
		set
		{
			mColor = value;
			mChanged = true;
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			mColor.a = value;
			mChanged = true;
		}
	}

	public int width
	{
		get { return _width; }
		set
		{
			if (_width == value)
				return;
			_width = value;
			mChanged = true;
		}
	}

	public int height
	{
		get { return _height; }
		set
		{
			if (_height == value)
				return;
			_height = value;
			mChanged = true;
		}
	}

	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	public virtual Material material
	{
		get { return _material; }
		set { _material = value; }
	}

	public override Vector3[] localCorners
	{
		get
		{
			float x = _width * 0.5f, y = _height * 0.5f;
			return new[] { new Vector3(-x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f), new Vector3(x, -y, 0f) };
		}
	}

	public virtual void MakePixelPerfect()
	{
		var pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}

	protected override void OnAnchor()
	{
		var pos = transform.localPosition;
		float left = pos.x - _width * 0.5f, right = pos.x + _width * 0.5f;
		float bottom = pos.y - _height * 0.5f, top = pos.y + _height * 0.5f;
		GetAnchoredEdges(ref left, ref bottom, ref right, ref top);
		transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, pos.z);
		width = Mathf.RoundToInt(right - left);
		height = Mathf.RoundToInt(top - bottom);
	}

	protected override void OnUpdate()
	{
		if (!mChanged)
			return;
		mChanged = false;
		_verts.Clear();
		_uvs.Clear();
		_cols.Clear();
		// onPostFill is never called here after the fill, unlike NGUI, which hands the freshly
		// filled lists to it.
		OnFill(_verts, _uvs, _cols);
	}

	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
	}
}
