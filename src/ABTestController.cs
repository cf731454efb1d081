using UnityEngine;

/// <summary>
/// Component with no behaviour; AppodealManager picks ad variants from RM_AB_test_Value.
/// </summary>
public class ABTestController : MonoBehaviour
{
       
    // Start is called before the first frame update
    void Start()
    {
        
    }
    
   

}
