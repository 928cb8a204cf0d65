/*
 * Wraps a scene GameObject whose children "CardFace" and "CardBack" each carry a MeshRenderer, and
 * stores the card's grid position, index, flip state and animation state. Face and back textures
 * are written and read through those children's materials, while the field-only properties never
 * touch the object.
 */
using UnityEngine;

public class Card   {
   GameObject _cardObject;
   int _posX;
   int _posY;
   bool _isAnimating;
   int _index;
   int _flipped;
   Texture2D _cardFace;

   /// <summary>
   /// Creates a new empty GameObject with no children, so the texture methods need cardObject to be
   /// replaced with a real card object first.
   /// </summary>
   public Card()
   {
      _posX = 0;
      _posY = 0;
      _cardObject = new GameObject();
      _isAnimating = false;
      _flipped = 0;
      _index = -1;
   }

   //Wraps an existing card object and sets its scale
   public Card(GameObject cardObject, Vector3 position, Vector3 scale)
   {
      // posX, posY and isAnimating are left at their defaults of 0, 0 and false.
      _cardObject = cardObject;
      cardObject.transform.localScale = scale;
      _flipped = 0;
      _index = -1;
   }

   public GameObject cardObject
   {
      get { return _cardObject; } set { _cardObject = value; }
   }
   public int posX
   {
      get { return _posX; } set { _posX = value; }
   }
   public int posY
   {
      get { return _posY; } set { _posY = value; }
   }
   public bool isAnimating
   {
      get { return _isAnimating; } set { _isAnimating = value; }
   }
   public int index
   {
      get { return _index; } set { _index = value; }
   }
   public int flipped
   {
      get { return _flipped; } set { _flipped = value; }
   }
   public Texture2D cardFace
   {
      get { return _cardFace; } set { _cardFace = value; }
   }
   public void SetName(string name)
   {
      _cardObject.name = name;
   }

   public void SetCardFace(Texture2D texture)
   {
      Transform child = _cardObject.transform.Find("CardFace");
      MeshRenderer renderer = child.gameObject.GetComponentInChildren<MeshRenderer>();
      // Unity's Renderer.material gives this renderer its own material instance, so the texture
      // change affects only this card.
      renderer.material.mainTexture = texture;
      _cardFace = texture;
   }

   public void SetCardBack(Texture2D texture)
   {
      Transform child = _cardObject.transform.Find("CardBack");
      MeshRenderer renderer = child.gameObject.GetComponentInChildren<MeshRenderer>();
      renderer.material.mainTexture = texture;
   }

   public string GetCardFace()
   {
      // Reads the renderer rather than _cardFace, so it also reflects face textures that were not
      // set through SetCardFace.
      MeshRenderer renderer = _cardObject.transform.Find("CardFace").gameObject.GetComponentInChildren<MeshRenderer>();
      return renderer.material.mainTexture.name;
   }

   public Texture2D GetCardFaceTexture()
   {
      Transform child = _cardObject.transform.Find("CardFace");
      MeshRenderer renderer = child.gameObject.GetComponentInChildren<MeshRenderer>();
      return renderer.material.mainTexture as Texture2D;
   }
}
