/*
 * A platform that spins on a hinge motor while moving. On game resume it swings its rotation back
 * to level instead of being recentred.
 */
using UnityEngine;
using System.Collections;

public class RotatingPlatformController : PlatformController
{
	public HingeJoint2D m_constraint;
	public GameObject m_joint_object;

	private bool m_rotation_resetting;
	private float m_rotation_reset_time;
	private Quaternion m_rotation_resetting_start;
	private Quaternion m_rotation_resetting_target;

	public override void setup()
	{
		base.setup();
        
		m_resetting = false;

		// The motor speed keeps its size but gets a random sign, so each reuse spins one way or
		// the other. The motor stays off until setMoving turns it on.
		m_constraint.motor = new JointMotor2D() {motorSpeed = m_constraint.motor.motorSpeed * (UnityEngine.Random.Range(0, 2) * 2 - 1), maxMotorTorque = m_constraint.motor.maxMotorTorque};
		m_constraint.useMotor = false;
		transform.rotation = Quaternion.identity;


    }

	protected override void Update()
	{
		base.Update();
		if (m_rotation_resetting)
		{
			m_rotation_reset_time += Time.deltaTime;
			transform.rotation = Quaternion.Lerp(m_rotation_resetting_start, m_rotation_resetting_target, m_rotation_reset_time / 0.5f);
		}
	}

	public override void setYPosition(float y_offset)
	{
		base.setYPosition(y_offset);
		// The hinge object sits 1.7 above y_offset.
		m_joint_object.transform.localPosition = new Vector2(m_joint_object.transform.localPosition.x, y_offset + 1.7f);
	}

	public override void setMoving(bool is_moving)
	{
		base.setMoving(is_moving);
		m_constraint.useMotor = is_moving;
	}

	private IEnumerator delayRotationSnap(float delay)
	{
		yield return new WaitForSeconds(delay);
		m_rotation_resetting = false;
		transform.rotation = m_rotation_resetting_target;
	}

	public override void OnGameResume()
	{
		// Rotation is lerped to identity over 0.5 s whether or not the platform was used, then
		// snapped by delayRotationSnap. The base position reset is not called.
		if (gameObject.activeInHierarchy)
		{
			m_rotation_resetting = true;
			m_rotation_resetting_start = transform.rotation;
			m_rotation_resetting_target = Quaternion.AngleAxis(0, Vector3.forward);
			m_rotation_reset_time = 0;
			StartCoroutine(delayRotationSnap(0.5f));
		}
	}
}
