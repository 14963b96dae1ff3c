/*
 * An empty view component with no fields or behaviour, held by the start popup as its main view.
 */
using UnityEngine;

public class SeasonTicketStartMainView : MonoBehaviour
{

}
