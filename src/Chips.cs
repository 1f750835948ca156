/*
 * Places a chip at one of five fixed seat positions chosen by m_iPos. It then slides the chip over
 * one second, with a cubic ease-out, toward a random point whose range depends on m_iChips.
 */
using UnityEngine;

public class Chips : MonoBehaviour
{
    public int m_iPos;
    public int m_iChips;

	// Use this for initialization
	void Start ()
    {
	    // Values outside 0 to 4 leave the chip where the scene placed it.
	    switch(m_iPos)
        {
            case 0: transform.localPosition = new Vector3(-200f, -100f, 0); break;
            case 1: transform.localPosition = new Vector3(-400f, 30f, 0); break;
            case 2: transform.localPosition = new Vector3(-400f, 220f, 0); break;
            case 3: transform.localPosition = new Vector3(400f, 220f, 0); break;
            case 4: transform.localPosition = new Vector3(400f, 30f, 0); break;
        }

        // Values outside 0 to 6 start no move, so the chip stays at its seat position.
        switch(m_iChips)
        {
            case 0:
                PlayMoveCard(Random.Range(-134, 90), Random.Range(150, 29), 1.0f);
                break;
            case 1:
                PlayMoveCard(Random.Range(-134, 90), Random.Range(150, 29), 1.0f);
                break;
            case 2:
                PlayMoveCard(Random.Range(-134, 40), Random.Range(150, 70), 1.0f);
                break;
            case 3:
                PlayMoveCard(Random.Range(-134, 90), Random.Range(150, 70), 1.0f);
                break;
            case 4:
                PlayMoveCard(Random.Range(-159, 40), Random.Range(150, 30), 1.0f);
                break;
            case 5:
                PlayMoveCard(Random.Range(-160, 40), Random.Range(150, 70), 1.0f);
                break;
            case 6:
                PlayMoveCard(Random.Range(-160, 40), Random.Range(150, 70), 1.0f);
                break;
        }
    }

    public void PlayMoveCard(int a_iX, int a_iY, float a_fTime)
    {
        // The target keeps the current z, so only x and y animate. The integer coordinates become
        // floats in the vector.
        LeanTween.moveLocal(gameObject, new Vector3(a_iX, a_iY, transform.localPosition.z), a_fTime).setEaseOutCubic();        
    }

    public void MoveComplete()
    {
        
    }

}
