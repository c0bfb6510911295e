// Stand-in for Unity's Renderer and SpriteRenderer: nothing is drawn; a renderer has a colour (sprites) and a
// box (localBounds, placed at the object's position and scale) for code that measures what it shows.
namespace UnityEngine
{
	/// <summary>
	/// Something drawn at an object's place.
	/// </summary>
	public class Renderer : Component
	{
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

		public Bounds bounds
		{
			get
			{
				return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, localBounds.center),
					Vector3.Scale(transform.lossyScale, localBounds.size));
			}
		}
	}

	/// <summary>
	/// A drawn sprite with a tint.
	/// </summary>
	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}
}
