/*
 * Places one object on a detected AR plane at the point the screen centre aims at. Each frame it
 * casts a ray from the viewport centre against tracked planes and keeps the first hit as the
 * placement pose. While nothing is spawned, an indicator is shown at that pose, and a new touch
 * spawns the object there at a fixed small scale. Escape clears saved preferences and quits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

public class ARPlacement : MonoBehaviour
{
	public GameObject arObjectToSpawn;
	public GameObject placementIndicator;

	private GameObject spawnedObject;
	private Pose placementPose;
	private ARRaycastManager aRRaycastManager;
	private bool placementPosIsValid;

	// Start is called before the first frame update
	void Start()
	{
        aRRaycastManager = FindObjectOfType<ARRaycastManager>();
	}

	// Update is called once per frame
	void Update()
	{
        // While spawnedObject holds an object, touches are ignored, so only one object exists at a
        // time.
        if (spawnedObject == null && placementPosIsValid && Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                ARPlaceObject();
            }
        }


        // The indicator is drawn from the pose found in the previous frame, because
        // UpdatePlacementPose runs after it; on the first frame placementPosIsValid is still
        // false, so the indicator stays hidden.
        UpdatePlacementIndicator();
        UpdatePlacementPose();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }

    }

	private void UpdatePlacementIndicator()
	{
        if (spawnedObject == null && placementPosIsValid)
        {
            placementIndicator.SetActive(true);
            placementIndicator.transform.SetPositionAndRotation(placementPose.position, placementPose.rotation);
        }
        else
        {
            placementIndicator.SetActive(false);
        }
	}

    private void UpdatePlacementPose()
	{
        var screenCenter = Camera.main.ViewportToScreenPoint(new Vector3(0.5f, 0.5f));
        var hits = new List<ARRaycastHit>();
        aRRaycastManager.Raycast(screenCenter, hits, TrackableType.Planes);

        // When no plane is hit, the previous pose is kept but flagged invalid, which hides the
        // indicator and blocks spawning.
        placementPosIsValid = hits.Count > 0;
        if (placementPosIsValid)
            placementPose = hits[0].pose;
	}

    private void ARPlaceObject()
	{
        spawnedObject = Instantiate(arObjectToSpawn, placementPose.position, placementPose.rotation);
        // A fixed scale replaces the prefab's own scale; for example, a 1-unit prefab appears 0.1
        // units wide.
        spawnedObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
    }
}
