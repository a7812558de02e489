/*
 * Spawns traffic at a track start. After each delay, if nothing is within 8 units ahead and the
 * Vehicles container holds fewer than the curve master's maxVehicles, it loads a random vehicle
 * prefab by name from Resources and parents it under Vehicles. It then hands the vehicle
 * trackStartingPoint and enables its PathFromTrackController, and may attach a taxi sign and
 * random passengers to named mount transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathFromTrackCarGenerator : MonoBehaviour
{
	public GameObject[] vehicleList;
	public GameObject trackStartingPoint;
	private GameObject newObj;
	private GameObject newSign;
	public float delay;
	public bool addPassengers;
	public List<GameObject> passengerList;
	private GameObject newPassenger;
	public int maxPassengers = 5;
	private int tempPassengerCount;
	private int tempPassengerMount;
	private int randomNum;
	private float currentTime;
	private int x;

	public void Start()
	{
		this.currentTime = 0f;
		// Update finds this container by name every frame and needs it to exist.
		if (GameObject.Find("Vehicles") == null)
		{
			new GameObject("Vehicles");
		}
	}

	public void Update()
	{
		this.currentTime += Time.deltaTime;
		RaycastHit obstacleHit;
		// A hit within 8 units blocks spawning while the timer keeps running, so a vehicle appears
		// on the first clear frame after the delay.
		if (Physics.Raycast(base.transform.position, base.transform.TransformDirection(Vector3.forward), out obstacleHit, 8f))
		{
			return;
		}
		if (this.currentTime >= this.delay && GameObject.Find("Vehicles").transform.childCount < GameObject.Find("PathFromTrackVehicleCurveMaster").GetComponent<PathFromTrackVehicleCurveMaster>().maxVehicles)
		{
			this.currentTime = 0f;
			// Rounding value × (n−1) makes the two end indexes half as likely, e.g. with three
			// vehicles: 0 below 0.25, 1 up to 0.75, 2 above.
			this.randomNum = Mathf.RoundToInt(UnityEngine.Random.value * (float)(this.vehicleList.Length - 1));
			// Placed at (−1000, −1000, −1000); its PathFromTrackController then moves it onto the
			// track's PathObject each Update.
			this.newObj = (UnityEngine.Object.Instantiate(Resources.Load("DynamicLoad/Vehicles/" + this.vehicleList[this.randomNum].name), new Vector3(-1000f, -1000f, -1000f), Quaternion.identity) as GameObject);
			if (this.newObj)
			{
				this.newObj.name = this.vehicleList[this.randomNum].name;
				this.newObj.transform.parent = GameObject.Find("Vehicles").transform;
				if (this.newObj.GetComponent<PathFromTrackController>())
				{
					this.newObj.GetComponent<PathFromTrackController>().obj = this.trackStartingPoint;
					this.newObj.GetComponent<PathFromTrackController>().enabled = true;
					// Only prefabs named TaxiSedan or TaxiHatchback get a sign, parented to each
					// transform named Car:mount_Sign, ending on the last one found.
					if (this.newObj.name.Equals("TaxiSedan") || this.newObj.name.Equals("TaxiHatchback"))
					{
						this.newSign = (UnityEngine.Object.Instantiate(Resources.Load("DynamicLoad/Vehicles/TaxiSign"), new Vector3(-1000f, -1000f, -1000f), Quaternion.identity) as GameObject);
						Transform[] carTransforms = this.newObj.GetComponentsInChildren<Transform>();
						for (int i = 0; i < carTransforms.Length; i++)
						{
							Transform signMount = carTransforms[i];
							if (signMount.name == "Car:mount_Sign")
							{
								this.newSign.transform.parent = signMount.transform;
								this.newSign.transform.localPosition = Vector3.zero;
								this.newSign.transform.localEulerAngles = Vector3.zero;
							}
						}
					}
					if (this.addPassengers && this.passengerList.Count > 0)
					{
						// Passenger count runs from 1 to maxPassengers; passenger j goes on the
						// transform named Car:mountj, so seats the vehicle lacks stay empty.
						this.tempPassengerCount = 1 + Mathf.RoundToInt(UnityEngine.Random.value * (float)(this.maxPassengers - 1));
						for (int j = 1; j <= this.tempPassengerCount; j++)
						{
							Transform[] seatTransforms = this.newObj.GetComponentsInChildren<Transform>();
							for (int k = 0; k < seatTransforms.Length; k++)
							{
								Transform seatMount = seatTransforms[k];
								if (seatMount.name == "Car:mount" + j.ToString())
								{
									this.randomNum = Mathf.RoundToInt(UnityEngine.Random.value * (float)(this.passengerList.Count - 1));
									this.newPassenger = (UnityEngine.Object.Instantiate(Resources.Load("DynamicLoad/Vehicles/" + this.passengerList[this.randomNum].name), new Vector3(-1000f, -1000f, -1000f), Quaternion.identity) as GameObject);
									this.newPassenger.transform.parent = seatMount.transform;
									this.newPassenger.transform.localPosition = Vector3.zero;
									this.newPassenger.transform.localEulerAngles = Vector3.zero;
								}
							}
						}
					}
				}
			}
		}
	}

	public void Stop()
	{
	}
}
