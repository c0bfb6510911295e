// Stand-in for Unity's Screen and Camera: a landscape 1280x720 screen and orthographic cameras that map
// screen pixels to world units linearly around the camera's position (orthographicSize world units per half height).
namespace UnityEngine
{
	/// <summary>
	/// The screen size in pixels.
	/// </summary>
	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}
	}

	/// <summary>
	/// An orthographic view of the world.
	/// </summary>
	public class Camera : Behaviour
	{
		public float depth;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public float orthographicSize = 5f;

		/// The enabled camera of an active object tagged "MainCamera" or named "Main Camera", or null.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runtime.LiveObjects())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && (go.tag == "MainCamera" || go.name == "Main Camera"))
						return c;
				}
				return null;
			}
		}

		float PixelsPerUnit
		{
			get { return Screen.height / (2f * orthographicSize); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - c.x) * PixelsPerUnit + Screen.width / 2f,
				(position.y - c.y) * PixelsPerUnit + Screen.height / 2f, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + c.x,
				(position.y - Screen.height / 2f) / PixelsPerUnit + c.y, position.z + c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = WorldToScreenPoint(position);
			return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		}
	}
}
