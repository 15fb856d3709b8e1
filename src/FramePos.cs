using UnityEngine;

/// <summary>
/// 目標地点: the ball's and the spot's points for the right foot, and the same points with
/// another x for the left.
/// </summary>
public class FramePos
{
	public Vector3 ballPosR;
	public Vector3 ballPosL;
	public Vector3 spotPosR;
	public Vector3 spotPosL;

	public void Set(Vector3 ballPosR, float ballPosLX, Vector3 spotPosR, float spotPosLX)
	{
		this.ballPosR = ballPosR;
		this.ballPosL = new Vector3(ballPosLX, ballPosR.y, ballPosR.z);
		this.spotPosR = spotPosR;
		this.spotPosL = new Vector3(spotPosLX, spotPosR.y, spotPosR.z);
	}
}
