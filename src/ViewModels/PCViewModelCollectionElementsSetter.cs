/*
 * Flags the last IPCCollectionElement found under a parent object as the last element and every
 * earlier one as not last, in the order GetComponentsInChildren returns them.
 */
using UnityEngine;

namespace PC.ViewModels
{
public class PCViewModelCollectionElementsSetter : MonoBehaviour
{

    [SerializeField] GameObject CollectionElementsParent;
    public void SetCollectionElementsProperties()
    {
        IPCCollectionElement[] collection = CollectionElementsParent.GetComponentsInChildren<IPCCollectionElement>();

        // With no elements nothing is set; with a single element, that element is marked last.
        for (int i = 0; i < collection.Length; i++)
        {
            if (i == collection.Length-1)
            {
                collection[i].IsLastCollectionElement = true;
                break;                
            }

            collection[i].IsLastCollectionElement = false;

        }
    }
}
}
