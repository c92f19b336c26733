/*
 * Pushes a colour either onto the renderer's material or into every vertex colour of the shared
 * mesh. It can ease toward the colour over time seconds and switch itself off once the colour is
 * reached.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TDColor : MonoBehaviour 
{
	public bool modifyMaterial = false;
	
	Mesh mesh;
	Material material;
	public Color color;
	public float time = 0;
	Color appliedColor;
	
	Color[] colors = new Color[4];
	
	public bool dissableOnceSet = true;
	
	// Use this for initialization
	void OnEnable () 
	{
		mesh = null;
	}
	
	void Start()
	{
		enabled = true;		
	}
	
	// Update is called once per frame
	void Update () 
	{
		Color targetColor = color;
		// Each frame closes dt/time of the remaining gap, which gives a linear fade. With time 0.5
		// and dt 0.1 it moves 20% of the way and leaves 0.4.
		if (time > Time.deltaTime)
		{
			float newColorProp = Time.deltaTime/time;
			targetColor = Color.Lerp(appliedColor, color, newColorProp);
			time -= Time.deltaTime;
		}
		else
		{
			time = 0;
		}
		if (modifyMaterial)
		{
			if (material == null)
			{
				MeshRenderer rend = gameObject.GetComponent<MeshRenderer>();
				if (rend != null) material = rend.material;
			}
			if (material == null) return;		
			if (appliedColor != targetColor)
			{
				material.color = targetColor;
				appliedColor = targetColor;
			}
		}
		else
		{
			if (mesh == null)
			{
				MeshFilter filter = gameObject.GetComponent<MeshFilter>();
				// sharedMesh is written directly, so every object using that mesh changes colour.
				if (filter != null) mesh = filter.sharedMesh;
			}
			if (mesh == null) return;
			if (appliedColor != targetColor || mesh.vertexCount != colors.Length)
			{
				appliedColor = targetColor;
				if (mesh != null)
				{
					int vertexCount = mesh.vertexCount;
					if (colors.Length != vertexCount)
						colors = new Color[vertexCount];
					for (int i = 0; i < vertexCount; i++)
						colors[i] = targetColor;
					mesh.colors = colors;
				}
			}
		}
		if (dissableOnceSet && time == 0) enabled = false;
	}
}
