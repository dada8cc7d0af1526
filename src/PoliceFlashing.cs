/*
 * Each instance chooses its behaviour from its own GameObject name. A spotlight follows the
 * stopLight flag of VehicleControl or one of the three bot controllers, switching between
 * intensity 8 and 0. Red and blue lights alternate every 0.3 seconds through d.
 */
using UnityEngine;

public class PoliceFlashing : MonoBehaviour
{

	private bool i;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

		if (VehicleControl.stopLight)
		{
			if (gameObject.name == "Spotlight")
			{
				light.intensity = 8;
			}
		}
		else
		{
			if (gameObject.name == "Spotlight")
			{
				light.intensity = 0;
			}
		}

		if (BotControl.stopLight)
		{
			if (gameObject.name == "SpotlightBot")
			{
				light.intensity = 8;
			}
		}
		else
		{
			if (gameObject.name == "SpotlightBot")
			{
				light.intensity = 0;
			}
		}

		if (BotControl2.stopLight)
		{
			if (gameObject.name == "SpotlightBot2")
			{
				light.intensity = 8;
			}
		}
		else
		{
			if (gameObject.name == "SpotlightBot2")
			{
				light.intensity = 0;
			}
		}

		if (BotControl3.stopLight)
		{
			if (gameObject.name == "SpotlightBot3")
			{
				light.intensity = 8;
			}
		}
		else
		{
			if (gameObject.name == "SpotlightBot3")
			{
				light.intensity = 0;
			}
		}
		
		// Keeps one d pending at a time, so the red and blue lights swap every 0.3 seconds.
		if (!IsInvoking( "d" ))
		{
			Invoke( "d", 0.3f);
		}
	}
	
	void d()
	{
		// i flips on each call, so Redlight and Bluelight are always in opposite states.
		if ( i )
		{
			i = false;
		}
		else
		{
			i = true;
		}
		
		if ( i )
		{
			if (gameObject.name == "Redlight")
			{
				light.intensity = 8;
			}
			
			if (gameObject.name == "Bluelight")
			{
				light.intensity = 0;
			}
		}

		else
		{
			if (gameObject.name == "Redlight")
			{
				light.intensity = 0;
			}
			
			if (gameObject.name == "Bluelight")
			{
				light.intensity = 8;
			}
		}		
	}
}
