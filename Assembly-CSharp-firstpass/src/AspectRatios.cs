/*
 * Sorts the current screen into an MPTKAspectRatio value by its width-to-height ratio. A few exact
 * resolutions are matched first. After that the ratio is tested against six portrait ratios within
 * a fixed tolerance, in a set order. Anything still unmatched goes to the listed ratio that is
 * nearest by absolute difference.
 */
using UnityEngine;

public class AspectRatios : MonoBehaviour
{
    public static MPTKAspectRatio GetAspectRatio()
    {
    	var current_width = (float) Screen.width;
    	float current_height = Screen.height;

    	// With a zero height the width is also replaced, so the result is a_240_x_320 whatever the
    	// real width was.
    	if (Mathf.Approximately(current_height, 0.0f))
    	{
    		Debug.LogError("current_height is 0.0f :(");
    		current_width = 240.0f;
    		current_height = 320.0f;
    	}

    	float calculated_aspect_ratio = current_width / current_height;

    	// Exact sizes are checked before the tolerance tests because their ratios would land
    	// elsewhere: 600/1024 = 0.5859 is 0.0234 from 0.5625 and would become a_9_x_16, and
    	// 800/1232 = 0.6494 misses the 10:16 tolerance by 0.0004 and would become a_2_x_3.
    	if (current_width == 600.0f && current_height == 1024.0f)
        {
            return MPTKAspectRatio.a_600_x_1024;
        }
        else if (current_width == 240.0f && current_height == 320.0f)
        {
            return MPTKAspectRatio.a_240_x_320;
        }
        else if (current_width == 800.0f && current_height == 1232.0f)
        {
            return MPTKAspectRatio.a_800_x_1232;
        }
		else if (current_width == 720.0f && current_height == 1184.0f)
        {
            return MPTKAspectRatio.a_600_x_1024;
        }
        else if (Mathf.Abs(calculated_aspect_ratio - ASPECT_3_BY_4_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_3_x_4;
        }
        else if (Mathf.Abs(calculated_aspect_ratio - ASPECT_4_BY_5_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_4_x_5;
        }
        else if (Mathf.Abs(calculated_aspect_ratio - ASPECT_9_BY_16_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_9_x_16;
        }
        else if (Mathf.Abs(calculated_aspect_ratio - ASPECT_10_BY_16_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_10_x_16;
        }
        else if (Mathf.Abs(calculated_aspect_ratio - ASPECT_2_BY_3_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_2_x_3;
        }
        else if (Mathf.Abs(calculated_aspect_ratio - ASPECT_3_BY_5_RATIO) < RATIO_TOLERANCE)
        {
            return MPTKAspectRatio.a_3_x_5;
        }
        else
        {
            // Landscape screens also reach this point: 1920 by 1080 gives 1.778, and the nearest
            // listed ratio is 0.8, so the result is a_4_x_5.
            return FindNearestAspectRatio(calculated_aspect_ratio);
        }
    }

    // =====================================================
	// Misc...
	// =====================================================
	
	private static MPTKAspectRatio FindNearestAspectRatio(float calculated_aspect_ratio)
    {
        // Holds the nearest ratio value found so far, not a distance; it is later compared against
        // the constants.
        float nearest_ratio = float.MinValue;
        float current_distance = float.MaxValue;
        
        for (int i = 0; i < RATIOS.Length; i ++)
        {
            float distance = Mathf.Abs(calculated_aspect_ratio - RATIOS[i]);
            
            // Strict less-than keeps the earlier entry on an exact tie, so the order of RATIOS
            // breaks ties.
            if (distance < current_distance)
            {
                nearest_ratio = RATIOS[i];
                current_distance = distance;
            }
        }

        // Exact float equality works here because nearest_ratio was copied from RATIOS, which holds
        // these same constants.
        if (nearest_ratio == ASPECT_3_BY_4_RATIO)
        {
            return MPTKAspectRatio.a_3_x_4;
        }
        else if (nearest_ratio == ASPECT_4_BY_5_RATIO)
        {
            return MPTKAspectRatio.a_4_x_5;
        }
        else if (nearest_ratio == ASPECT_9_BY_16_RATIO)
        {
            return MPTKAspectRatio.a_9_x_16;
        }
        else if (nearest_ratio == ASPECT_10_BY_16_RATIO)
        {
            return MPTKAspectRatio.a_10_x_16;
        }
        else if (nearest_ratio == ASPECT_2_BY_3_RATIO)
        {
            return MPTKAspectRatio.a_2_x_3;
        }
        else if (nearest_ratio == ASPECT_3_BY_5_RATIO)
        {
            return MPTKAspectRatio.a_3_x_5;
        }
        else
        {
            return MPTKAspectRatio.AspectOthers;
        }
    }

    // =====================================================
	// Defines...
	// =====================================================

    private const float RATIO_TOLERANCE = 0.024f;

    /// <summary>
    /// Must list the same constants that both comparison chains test; a ratio added only here would
    /// map to AspectOthers.
    /// </summary>
    private static readonly float[] RATIOS = 
    {
        ASPECT_3_BY_4_RATIO,
        ASPECT_4_BY_5_RATIO,
        ASPECT_9_BY_16_RATIO,
        ASPECT_10_BY_16_RATIO,
        ASPECT_2_BY_3_RATIO,
        ASPECT_3_BY_5_RATIO
    };

    /// <summary>
    /// Ratios are width over height, so every listed value is a portrait ratio below 1.
    /// </summary>
    private const float ASPECT_3_BY_4_RATIO = 0.75f;

    private const float ASPECT_4_BY_5_RATIO = 0.8f;

    private const float ASPECT_9_BY_16_RATIO = 0.5625f;

    private const float ASPECT_10_BY_16_RATIO = 0.625f;

    /// <summary>
    /// The float nearest to 2/3.
    /// </summary>
    private const float ASPECT_2_BY_3_RATIO = 0.666666667f;

    private const float ASPECT_3_BY_5_RATIO = 0.6f;

    private const float ASPECT_600_BY_1024 = (float)0.5859375;
}
