/*
 * Any collider entering this 2D trigger sets enviromentPlaying to false on the city object's
 * EnviromentsController, whatever the collider belongs to.
 */
using UnityEngine;

public class CityEnviroFixer : MonoBehaviour
{
    public GameObject city;
    private EnviromentsController enviromentsController;

    private void Awake()
    {
        enviromentsController = city.GetComponent<EnviromentsController>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        enviromentsController.enviromentPlaying = false;
    }
}
