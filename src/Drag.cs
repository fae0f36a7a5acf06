/*
 * Forwards each NGUI drag delta to two optional callbacks: the whole Vector2, and its y component
 * alone.
 */
using UnityEngine;

public class Drag : MonoBehaviour {


    private float pointY;
    public delegate void D(float f);
    public D Getpoint;

    public delegate void GetDragVec2(Vector2 v2);
    public GetDragVec2 OnGetDragVec2;

    void OnDrag(Vector2 V2){
        if(OnGetDragVec2!=null)OnGetDragVec2(V2);
        Sendpoint(V2.y);
    }
    void Sendpoint(float f){
        if(Getpoint!=null)Getpoint(f);
    }
}
