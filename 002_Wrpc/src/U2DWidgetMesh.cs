/*
 * Base component for a mesh that is rebuilt lazily. Each property setter stores a new value only
 * when it differs and then marks the widget dirty. The next Update call runs the subclass's
 * OnGenerateMesh once and clears the flag, so several changes in one frame cause a single rebuild.
 * ExecuteInEditMode lets this also happen in the editor.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

/// <summary>
/// Widget is a mesh geometry that is regenerated whenever its properties change.
/// </summary>

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public abstract class U2DWidgetMesh : MonoBehaviour
{
	#region porting

	protected U2DWidgetMesh() {}

	public void SetDirty(){
		m_Dirty = true;
	}

	private bool m_Dirty;

	private void Update()
	{
		if (m_Dirty)
		{
			OnGenerateMesh();
			// The flag is cleared after generation, so a setter called inside OnGenerateMesh does
			// not cause another rebuild.
			m_Dirty = false;
		}
	}

	public abstract void OnGenerateMesh();

	[HideInInspector][SerializeField] private Material m_Material;
	public virtual Material material
	{
		get { return m_Material; }
		set
		{
			if (m_Material != value)
			{
				m_Material = value;
				SetDirty();
			}
		}
	}

	[HideInInspector][SerializeField] private Color m_Color = Color.white;
	public Color color
	{
		get { return m_Color; }
		set
		{
			if(m_Color!=value)
			{
				m_Color = value;
				SetDirty();
			}
		}
	}

	[HideInInspector][SerializeField] private float m_Width = 100f;
	public float width
	{
		get { return m_Width; } 
		set
		{
			if (m_Width != value)
			{
				m_Width = value;
				SetDirty();
			}
		}
	}

	[HideInInspector][SerializeField] private float m_Height = 100f;
	public float height
	{
		get { return m_Height; }
		set
		{
			if (m_Height != value)
			{
				m_Height = value;
				SetDirty();
			}
		}
	}

	[HideInInspector][SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
	public Vector2 pivot
	{
		get { return m_Pivot; }
		set
		{
			if (m_Pivot != value)
			{
				m_Pivot = value;
				SetDirty();
			}
		}
	}

	[HideInInspector][SerializeField] private float m_PixelSize = 1f;
	public float pixelSize
	{
		get { return m_PixelSize; }
		set
		{
			if (m_PixelSize != value)
			{
				m_PixelSize = value;
				SetDirty();
			}
		}
	}

	public Rect rect{
		get{
			// Offsets the origin by the pivot: width 100, height 50 and pivot (0.5, 0.5) give pos
			// (-50, -25), which centres the rect.
			var pos = new Vector2(-m_Width * m_Pivot.x, -m_Height * m_Pivot.y);
			var size = new Vector2(m_Width, m_Height);

			// Position and size are both scaled, so with pixelSize 2 the example becomes pos
			// (-100, -50) and size (200, 100).
			pos *= m_PixelSize;
			size *= m_PixelSize;

			return new Rect(pos, size);
		}
	}
	#endregion
}
