/*
 * Switches the view between being inside a room and outside, based on a flag tilemap that marks
 * room cells. Inside, a mask covers non-room cells and the background, NoneObjects and Objects
 * layers are hidden; outside, a copy of the flagged cells is drawn on inRoomTile. InitTile must
 * run first to build the mask and the in-room object copy over cells -10 to 29 on both axes.
 * SetIsInRoom then animates a change by sweeping outward from the given cell in a square spiral.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;


public class InRoomTile : MonoBehaviour {

    public Tilemap InRoomObjects {
        get {
            return inRoomObjects;
        }

    }
    public bool IsInRoom {
        get {
            return _isInRoom;
        }
    }

    [SerializeField] private Tilemap inRoomFlag;
    [SerializeField] private Tilemap inRoomTile;
    [SerializeField] private Tilemap inRoomObjects;
    [SerializeField] private Tilemap Background;
    [SerializeField] private Tilemap NoneObjects;
    [SerializeField] private Tilemap Objects;
    [SerializeField] private Tilemap mask;
    [SerializeField] private TileBase maskTileBase;

    private bool _isInRoom;

    public IEnumerator SetIsInRoom(Vector3Int pos) {

        // A tile converts to true when present, so nothing happens unless the room state actually
        // changes.
        if(_isInRoom == (bool)inRoomFlag.GetTile(pos)) {
            yield break;
        }

        _isInRoom = inRoomFlag.GetTile(pos);

        // On entering, the mask turns on at once; on leaving, these layers are restored only after
        // the sweep.
        if (_isInRoom) {
            mask.gameObject.SetActive(_isInRoom);
            Background.gameObject.SetActive(!_isInRoom);
            NoneObjects.gameObject.SetActive(!_isInRoom);
        } 
        Objects.gameObject.SetActive(!_isInRoom);

        var p = pos;

        // Leg r moves up, right, down or left by r % 4 for r/2+1 cells, giving lengths
        // 1,1,2,2,3,3,…. Example from (0,0): it visits (0,0); (0,1); (1,1),(1,0); (1,-1),(0,-1);
        // and so on. The 162 legs cover a square about 81 cells wide.
        for (int r = 0; r <= 161; r++) {
            Vector3Int d = Vector3Int.zero;
            switch (r % 4) {
                case 0:
                    d = Vector3Int.up;
                    break;
                case 1:
                    d = Vector3Int.right;
                    break;
                case 2:
                    d = Vector3Int.down;
                    break;
                case 3:
                    d = Vector3Int.left;
                    break;
            }
            var hasRoomTile = false;
            for (int i = 0; i < r / 2 + 1; i++) {
                // Outside a room, flagged cells are copied; inside, every swept cell is cleared.
                if (inRoomFlag.GetTile(p) && !_isInRoom) {
                    hasRoomTile = true;
                    inRoomTile.SetTile(p, inRoomFlag.GetTile(p));
                }
                else {
                    if (inRoomFlag.GetTile(p)) {
                        hasRoomTile = true;
                    }
                    inRoomTile.SetTile(p, null);
                }
                p += d;
            }
            // Only the first 20 legs wait a frame, and only if they touched a room cell, so the
            // sweep shows near the player and the rest finishes at once.
            if (r < 20 && hasRoomTile) {
                yield return null;
            }
        }
        mask.gameObject.SetActive(_isInRoom);
        Background.gameObject.SetActive(!_isInRoom);
        NoneObjects.gameObject.SetActive(!_isInRoom);
    }

    public bool IsInRoomPos(Vector3Int pos) {
        return inRoomFlag.GetTile(pos);
    }

    public void InitTile(Vector3Int pos) {

        inRoomFlag.GetComponent<TilemapRenderer>().sortingLayerID = 0;

        var width = 30;
        var height = 30;
        for(int i = -10; i < width;i ++) {
            for (int j = -10; j < height; j++) {
                var posTile = new Vector3Int(i, j, 0);
                // Room cells get a copy of their Objects tile and no mask; every other cell is
                // masked.
                if (inRoomFlag.GetTile(posTile)) {
                    inRoomObjects.SetTile(posTile, Objects.GetTile(posTile));
                    mask.SetTile(posTile, null);
                }
                else {
                    inRoomObjects.SetTile(posTile, null);
                    mask.SetTile(posTile, maskTileBase);
                }
            }    
        }

        _isInRoom = inRoomFlag.GetTile(pos);
        // Builds the outside-room overlay from the same flags; it stays empty when starting inside
        // a room.
        for (int i = -10; i < width; i++) {
            for (int j = -10; j < height; j++) {
                var posTile = new Vector3Int(i, j, 0);
                if (inRoomFlag.GetTile(posTile) && !_isInRoom) {
                    inRoomTile.SetTile(posTile, inRoomFlag.GetTile(posTile));
                } else {
                    inRoomTile.SetTile(posTile, null);
                }
            }
        }
          


        Objects.gameObject.SetActive(!_isInRoom);
        mask.gameObject.SetActive(_isInRoom);
        Background.gameObject.SetActive(!_isInRoom);
        NoneObjects.gameObject.SetActive(!_isInRoom);
    }

    // Start is called before the first frame update
    void Start() {

       
    }

    // Update is called once per frame
    void Update() {
        
    }
}
