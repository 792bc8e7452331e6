/*
 * Input layer that tells, from a list of touch results, whether processing should continue.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IInputLayer {	
	bool should_continue_processing (List<TouchResult> touches);
}
