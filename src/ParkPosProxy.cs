/*
 * Lays out a grid of park slots at startup. The first child serves as a template: it is cloned
 * posCount times, each clone is placed and numbered in creation order, and then the template is
 * destroyed. The template is deactivated first and each clone is activated only after it has been
 * positioned.
 */
using System.Collections.Generic;
using UnityEngine;
public class ParkPosProxy : MonoBehaviour
{
    public float addPosX = -4.000f;
    public float addPosZ = -8.00f;
    public float compensateValue = 0.7f;
    public int posCount = 24;
    public int RowCount = 6;
    public int CompensateCount = 4;
    public Vector3 starPos = new Vector3(7.7f, 0, -25.5f);
    private GameObject prefabGO;
    private List<GameObject> posList = new List<GameObject>();

    private void Awake()
    {
        prefabGO = transform.GetChild(0).gameObject;
        prefabGO.SetActive(false);

        for (int i = 0; i < posCount; i++)
        {
            GameObject go = GameObject.Instantiate(prefabGO, transform);

            // The column within a row steps x by addPosX, and the row index steps z by addPosZ.
            int rowI = i % RowCount;
            float xPos = starPos.x + rowI * addPosX;

            int colI = i / RowCount;
            float zPos = starPos.z + colI * addPosZ;

            // Every CompensateCount slots add compensateValue to x, whatever the row. For example,
            // i=7 gives rowI 1, colI 1 and com 1, so x = 7.7 - 4 + 0.7 = 4.4 and z = -25.5 - 8 =
            // -33.5.
            int com = i / CompensateCount;
            float comV = compensateValue * com;
            go.transform.position = new Vector3(xPos + comV, starPos.y, zPos);

            posList.Add(go);
            go.SetActive(true);
        }

        for (int i = 0; i < posList.Count; i++)
        {
            posList[i].name = "ParkPos_" + i;
        }

        Destroy(prefabGO);
    }
}
