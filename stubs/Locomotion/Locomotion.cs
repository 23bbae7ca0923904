// Stand-in for Locomotion of Unity's Mecanim Locomotion Starter Kit: Do(speed, direction) drives
// the animator's Speed and Direction floats, which its controller turns into the walk.
using UnityEngine;

public class Locomotion
{
	readonly Animator animator;

	public Locomotion(Animator animator)
	{
		this.animator = animator;
	}

	public void Do(float speed, float direction)
	{
		animator.SetFloat("Speed", speed);
		animator.SetFloat("Direction", direction);
	}
}
