using System.Collections.Generic;
using UnityEngine;

public partial class FlickGame {

	/// <summary>
	/// Force per pixel of swipe.
	/// </summary>
	private const float forcePerPixel = 5f;

	/// <summary>
	/// Turns a swipe (screen points, first to last) into the ball's force and torque. Up the screen
	/// is toward the goal (negative z) with a lift that grows with its square over the screen's
	/// height, so short swipes fly flat and long ones steep, and across the screen is sideways.
	/// The torque spins the ball about the vertical by how far the swipe's middle bends from the
	/// straight line.
	/// </summary>
	private void ComputeBallForce(List<Vector3> points, out Vector3 force, out Vector3 torque) {
		Vector3 first = points[0];
		Vector3 last = points[points.Count - 1];
		Vector3 swipe = last - first;
		force = new Vector3(swipe.x, swipe.y * swipe.y / Screen.height, -swipe.y) * forcePerPixel;

		Vector3 bend = points[points.Count / 2] - (first + last) * 0.5f;
		torque = Vector3.up * -bend.x;
	}
}
