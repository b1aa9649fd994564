/*
 * Extension methods on Transform that change one or two components of position, local position,
 * Euler rotation or local scale while keeping the rest. Transform returns these values as Vector3
 * copies, so each method reads the value, edits the copy and assigns it back. Assigning to a
 * component of the property directly would not compile.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TransformExtension {
	
	//***座標***//

	//XYZ
	public static void positionX (this Transform transform, float x) {
		// Only x is replaced; world-space y and z are written back unchanged.
		Vector3 vc = transform.position;
		vc.x = x;
		transform.position = vc;
	}

	//XYZ_add
	public static void addPositionX (this Transform transform, float x) {
		Vector3 vc = transform.position;
		vc.x += x;
		transform.position = vc;
	}

	//XYZ_Local
	public static void localPositionX (this Transform transform, float x) {
		// Local counterpart: x is set relative to the parent.
		Vector3 vc = transform.localPosition;
		vc.x = x;
		transform.localPosition = vc;
	}

	//XYZ_Local
	public static void localMPositionX (this Transform transform) {
		Vector3 vc = transform.localPosition;
		// Mirrors across the parent's x axis, so 3 becomes -3.
		vc.x = -vc.x;
		transform.localPosition = vc;
	}

	//XYZ_Local
	public static void localZeroPositionX (this Transform transform) {
		Vector3 vc = transform.localPosition;
		vc.x = 0;
		transform.localPosition = vc;
	}

	//XYZ_Local
	public static void addLocalPositionX (this Transform transform, float x) {
		Vector3 vc = transform.localPosition;
		vc.x += x;
		transform.localPosition = vc;
	}

	//XYZ_Local
	public static void localPositionZ (this Transform transform, float z) {
		Vector3 vc = transform.localPosition;
		vc.z = z;
		transform.localPosition = vc;
	}

	//XYZ_Local
	public static void addLocalPositionZ (this Transform transform, float z) {
		Vector3 vc = transform.localPosition;
		vc.z += z;
		transform.localPosition = vc;
	}

	//XYZ
	public static void positionY (this Transform transform, float y) {
		Vector3 vc = transform.position;
		vc.y = y;
		transform.position = vc;
	}

	//XYZ_add
	public static void addPositionY (this Transform transform, float y) {
		Vector3 vc = transform.position;
		vc.y += y;
		transform.position = vc;
	}

	//XYZ_Local
	public static void localPositionY (this Transform transform, float y) {
		Vector3 vc = transform.localPosition;
		vc.y = y;
		transform.localPosition = vc;
	}

	//XYZ_Local
	public static void addLocalPositionY (this Transform transform, float y) {
		Vector3 vc = transform.localPosition;
		vc.y += y;
		transform.localPosition = vc;
	}

	//XYZ_Local
	public static void localLerpMoveY (this Transform transform, float y) {
		Vector3 vc = transform.localPosition;
		// Moves y a fraction of the remaining gap each frame. At 60 fps the factor is 10 × 1/60 ≈
		// 0.17, so going from 0 toward 100 it reaches about 16.7. Mathf.Lerp clamps the factor to
		// 1, so a long frame jumps straight to the target. It must be called every frame.
		vc.y = Mathf.Lerp (vc.y, y, 10.0f * Time.deltaTime);
		transform.localPosition = vc;
	}

	//XY
	public static void positionXY (this Transform transform, float x, float y) {
		Vector3 vc = transform.position;
		vc.x = x;
		vc.y = y;
		transform.position = vc;
	}
	//XY
	public static void positionXY (this Transform transform, Vector2 vc) {
		// Only x and y come from the Vector2; world z stays.
		Vector3 vc2 = transform.position;
		vc2.x = vc.x;
		vc2.y = vc.y;
		transform.position = vc2;
	}
	//XY
	public static void positionXY (this Transform transform, Vector3 vc) {
		// The z of the passed Vector3 is ignored.
		Vector3 vc2 = transform.position;
		vc2.x = vc.x;
		vc2.y = vc.y;
		transform.position = vc2;
	}

	//XY_add
	public static void addPositionXY (this Transform transform, float x, float y) {
		Vector3 vc = transform.position;
		vc.x += x;
		vc.y += y;
		transform.position = vc;
	}
	//XY_add
	public static void addPositionXY (this Transform transform, Vector3 vc) {
		// Adds only the x and y of the offset; its z is ignored.
		Vector3 vc2 = transform.position;
		vc2.x += vc.x;
		vc2.y += vc.y;
		transform.position = vc2;
	}

	//XY_Local
	public static void localPositionXY (this Transform transform, float x, float y) {
		Vector3 vc = transform.localPosition;
		vc.x = x;
		vc.y = y;
		transform.localPosition = vc;
	}
	//XY_Local
	public static void localPositionXY (this Transform transform, Vector3 vc) {
		Vector3 vc2 = transform.localPosition;
		vc2.x = vc.x;
		vc2.y = vc.y;
		transform.localPosition = vc2;
	}
	//XY_Local
	public static void addLocalPositionXY (this Transform transform, float x, float y) {
		Vector3 vc = transform.localPosition;
		vc.x += x;
		vc.y += y;
		transform.localPosition = vc;
	}
	//XY_Local
	public static void addLocalPositionXY (this Transform transform, Vector3 vc) {
		Vector3 vc2 = transform.localPosition;
		vc2.x += vc.x;
		vc2.y += vc.y;
		transform.localPosition = vc2;
	}

	//XYZ
	public static void positionXYZ (this Transform transform, float x, float y,float z) {
		Vector3 vc = transform.position;
		vc.x = x;
		vc.y = y;
		vc.z = z;
		transform.position = vc;
	}

	//XYｚ
	public static void positionX_YZ (this Transform transform, Vector3 vc) {
		// Copies all three components, which gives the same result as assigning position directly.
		Vector3 vc2 = transform.position;
		vc2.x = vc.x;
		vc2.y = vc.y;
		vc2.z = vc.z;
		transform.position = vc2;
	}

	//XYZ_Local
	public static void localPositionXYZ (this Transform transform, float x, float y,float z) {
		Vector3 vc = transform.localPosition;
		vc.x = x;
		vc.y = y;
		vc.z = z;
		transform.localPosition = vc;
	}











	//***角度***//

	//XYZ
	public static void turnRotateX (this Transform transform, bool turn) {
		if (turn) {
			// true sets the x Euler angle to 180 and keeps the others; false resets the whole
			// rotation to identity, not just x.
			Vector3 eu = transform.eulerAngles;
			eu.x = 180;
			transform.eulerAngles = eu;
		} else {
			transform.rotation = Quaternion.identity;
		}
	}
	//XYZ
	public static void turnRotateY (this Transform transform, bool turn) {
		if (turn) {
			// Same as turnRotateX, but for y; false also clears any x and z rotation.
			Vector3 eu = transform.eulerAngles;
			eu.y = 180;
			transform.eulerAngles = eu;
		} else {
			transform.rotation = Quaternion.identity;
		}
	}

	//XYZ
	public static void setRotateZ (this Transform transform, float z) {
		// Only z changes; x and y are written back as read.
		Vector3 eu = transform.eulerAngles;
		eu.z = z;
		transform.eulerAngles = eu;
	}











	//***サイズ***//

	//XYZ
	public static void setDirectionX (this Transform transform, bool reverse) {
		Vector3 vc = transform.localScale;
		// Taking Abs first makes the result independent of the current sign: with reverse true,
		// both 2 and -2 become -2.
		vc.x = Mathf.Abs(vc.x);
		if(reverse)vc.x = -vc.x;
		transform.localScale = vc;
	}
	//XYZ
	public static void setDirectionY (this Transform transform, bool reverse) {
		Vector3 vc = transform.localScale;
		// Same rule for y: the magnitude is kept and the sign comes only from reverse.
		vc.y = Mathf.Abs(vc.y);
		if(reverse)vc.y = -vc.y;
		transform.localScale = vc;
	}
	//XYZ
	public static void setScaleKeepDirectionX (this Transform transform, float scale) {
		Vector3 vc = transform.localScale;
		// Keeps the sign of the current x: x = -1 with scale 2 gives -2. An x of 0 counts as
		// negative. y becomes |scale| and z is untouched.
		if (vc.x > 0)	vc.x = scale;
		else			vc.x = -scale;
		vc.y = Mathf.Abs (scale);
		transform.localScale = vc;
	}

	//XYZ
	public static void setScaleX (this Transform transform, float scale) {
		Vector3 vc = transform.localScale;
		vc.x = scale;
		transform.localScale = vc;
	}
	//XYZ
	public static void setScaleY (this Transform transform, float scale) {
		Vector3 vc = transform.localScale;
		vc.y = scale;
		transform.localScale = vc;
	}
	//XYZ
	public static void setScaleZ (this Transform transform, float scale) {
		Vector3 vc = transform.localScale;
		vc.z = scale;
		transform.localScale = vc;
	}
	//XY
	public static void setScaleXY (this Transform transform, float scale) {
		Vector3 vc = transform.localScale;
		vc.x = scale;
		vc.y = scale;
		transform.localScale = vc;
	}
	//XYZ
	public static void setScaleXYZ (this Transform transform, float scale) {
		// Uniform scale on all three axes; the shop pulses use it to restore their scale.
		Vector3 vc = transform.localScale;
		vc.x = scale;
		vc.y = scale;
		vc.z = scale;
		transform.localScale = vc;
	}
	//XY
	public static void ScaleUP (this Transform transform, float scale) {
		Vector3 vc = transform.localScale;
		// Adds to x and y only, leaving z; ScaleDown subtracts the same way and can reach zero or
		// below.
		vc.x += scale;
		vc.y += scale;
		transform.localScale = vc;
	}
	//XY
	public static void ScaleDown (this Transform transform, float scale) {
		Vector3 vc = transform.localScale;
		vc.x -= scale;
		vc.y -= scale;
		transform.localScale = vc;
	}
}
