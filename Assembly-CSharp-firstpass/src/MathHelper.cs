using UnityEngine;
using System;


public class MathHelper : MonoBehaviour
{
	private const float SECONDS_PER_MINUTE = 60.0f;
	private const float SECONDS_PER_HOUR = 3600.0f;
	
	// Is the index within the range [min_var, max_var) (inclusive for the minimum, exclusive for the maximum)
	public static bool within(int index, int min_var, int max_var)
	{
	   return (index >= min_var && index < max_var) ? true : false;	
	}
	
	// Is the index within the range [min_var, max_var) (inclusive for the minimum, exclusive for the maximum)
	public static bool within(float index, float min_var, float max_var)
	{
	   return (index >= min_var && index < max_var) ? true : false;	
	}
	
	// Is the index within the range [min_var, max_var] (inclusive for the minimum, inclusive for the maximum)
	public static bool within_inclusive(int index, int min_var, int max_var)
	{
		return (index >= min_var && index <= max_var) ? true : false;	
	}
	
	public static float compute_percent(float current_value, float current_max)
	{
		if(current_max > 0.0f)
		{
			return current_value / current_max;
		}
		
		return 0.0f;
	}
	
	public static float hours_to_seconds(float hours) 
	{
		return hours * SECONDS_PER_HOUR;
	}
	
	public static float minutes_to_seconds(float minutes)
	{
		return minutes * SECONDS_PER_MINUTE;
	}
	
	public static string make_ordinal(int val)
	{
		int suffix_key = val;
		if(val > 20)
		{
			suffix_key = (val % 100 > 10 && val % 100 < 14) ? 0 : val % 10;
		}
		
		switch(suffix_key)
		{
		case 1:
			return val + "st";
		case 2:
			return val + "nd";
		case 3:
			return val + "rd";
		}
		
		return val + "th";
	}
	
	public static bool aabb_intersection( Rect A, Rect B)
	{
		float[] a_half_size = {(A.width * 0.5F), (A.height * 0.5F)};
		float[] b_half_size = {(B.width * 0.5F), (B.height * 0.5F)};
				
		return (Math.Abs(A.x - B.x + a_half_size[0] - b_half_size[0])
				< a_half_size[0] + b_half_size[0]) && (Math.Abs(A.y - B.y + a_half_size[1] - b_half_size[1])
				< a_half_size[1] + b_half_size[1]);
	}
	
	//Converts 0 to 360 degrees into -180 to 180 degrees.
	//Angles are within [-180, 180)
	public static float convert_360_degrees_to_180_degrees(float in_angle) 
	{
		float m = in_angle % 360.0f;

		return (m < 180.0f) ? m : m - 360.0f;
	}
	
	public static bool is_point_in_circle(float x1, float y1, float x2, float y2, float r)
	{
		float dx = (x1 - x2);
		float dy = (y1 - y2);
		return ((dx * dx) + (dy * dy) < (r * r));
	}
	
	public static uint bitwise_value_set(uint value, int index, bool on_off)
	{
		if(on_off == true)
		{
			value |= (uint)(1 << (index & 31));
		}
		else
		{
			value &= (uint)(~(1 << (index & 31)));
		}
		
		return value;
	}
	
	public static bool bitwise_value_get(uint value, int index)
	{
		return (((int)value & (1 << index)) != 0x0) ? true : false;
	}
	
	public static bool is_vector3_nan(Vector3 vect)
	{
		return (float.IsNaN(vect.x) || float.IsNaN(vect.y) || float.IsNaN(vect.z));
	}
	
	public static bool is_quaternion_nan(Quaternion quat)
	{
		return (float.IsNaN(quat.w) || float.IsNaN(quat.x) || float.IsNaN(quat.y) || float.IsNaN(quat.z));
	}	
}
