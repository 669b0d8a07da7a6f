/*
 * Moves the object once around a circle in its parent's space. It starts at slot _stop_pos of
 * _totalPos equal slots and turns clockwise at _angle_speed radians per second. Start places it on
 * the slot and arms the motion; Update steps the angle down and stops after one full turn.
 */
using UnityEngine;

public class RoundMove : MonoBehaviour {
    float temp_angle;
    float PIE=3.1415926f;
    public float _radius_length;
    public float _angle_speed;
    public int _stop_pos;

   
    Vector3 _pos_new;
    public Vector3 _center_pos;
    public bool _round_its_center;
    public bool _is_action;
    public int _totalPos;


    float _action_radian;
	// Use this for initialization
	void Start () {
        _is_action = false;
        _action_radian = 2*PIE;

        if (_round_its_center)
        {
            // With this flag set, the circle is centred on the object's own start position instead
            // of the inspector's _center_pos.
            _center_pos = transform.localPosition;
        }

        // For example, 4 slots and stop 1 give π/2, which is straight above the centre.
        temp_angle = 2 * PIE/ _totalPos * _stop_pos;

        _pos_new.x = _center_pos.x + Mathf.Cos(temp_angle) * _radius_length;//初始化显示位置
        _pos_new.y = _center_pos.y + Mathf.Sin(temp_angle) * _radius_length;
        _pos_new.z = transform.localPosition.z;

        transform.localPosition = _pos_new;
        _is_action = true;
	}
	
	// Update is called once per frame
	void Update () {
        if (_is_action)
        {
            temp_angle -= _angle_speed *Time.deltaTime;
            if (_stop_pos == _totalPos)
            {
                _pos_new.x = _center_pos.x + Mathf.Cos(temp_angle) * _radius_length;
                _pos_new.y = _center_pos.y + Mathf.Sin(temp_angle) * _radius_length;
                _pos_new.z = transform.localPosition.z;

                transform.localPosition = _pos_new;
            }
            // The end angle is the start angle minus 2π, so the turn ends where it began. On that
            // last frame the object is not moved, unless _stop_pos equals _totalPos, in which case
            // the block above has already moved it.
            if (temp_angle < -1 * (_action_radian - (2 * PIE / _totalPos * _stop_pos)))
            {
                _is_action = false;
            }
            else
            {
                _pos_new.x = _center_pos.x + Mathf.Cos(temp_angle) * _radius_length;
                _pos_new.y = _center_pos.y + Mathf.Sin(temp_angle) * _radius_length;
                _pos_new.z = transform.localPosition.z;

                transform.localPosition = _pos_new;
            }
        }
	}
}
