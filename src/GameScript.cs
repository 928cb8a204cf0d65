using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the card grid: builds a shuffled pair list, drops cards into a width x height board, flips
/// tapped cards, resolves each pair of face-up cards, refills holes from the top and shows the end
/// screen when every pair is cleared.
/// </summary>
public class GameScript : MonoBehaviour
{
    public string gameType;
    public string layout;

    Texture2D cardBack;
    public GameObject adScreen;
    public GameObject[] goTopCards;
    public GameObject[] goCards;
    /// <summary>
    /// Indexed [column, row]; row 0 is the top row where new cards enter, and a null slot is a hole
    /// waiting to be filled.
    /// </summary>
    public Card[,] cardDB;
    
    public GameObject cardPrefab;
    public GameObject cameraTarget;

    public int cardRotation;
    float rotationZ = 0;
    /// <summary>
    /// Number of pairs to clear in a round; copied into limit, which each accepted match counts
    /// down to zero.
    /// </summary>
    public int matchLimit;
    private int limit;
    public int height;
    public int width;
    public float time_to_flip;
    public float time_to_fall;
    public GameObject youdidit;

    //Used for animating the cards
    Vector3[,] vCardsPos;
    Vector3[] vTopCardsPos;
    Vector3 vCardsScale;

    //Here are all of the textures to be played with.
    // type A is the 'original' type
    //  ie. panda, cow, ice-cream, fire
    // type B is the 'altered' type to make matching a little harder
    // for kids.
    //  ie. black and white pandas, black and white cows
    Texture2D[] cardsA;
    Texture2D[] cardsB;
    List<Texture2D> playList = null;

    public List<Texture2D> all_animals = null;
    List<Texture2D> all_color1 = null;
    List<Texture2D> all_color2 = null;

    /// <summary>
    /// One slot per ordered match index, set to 1 by MatchMade and cleared by InitGame; only used
    /// by the Alphabet 2x3 ordering rule.
    /// </summary>
    int[] madeMatches = new int[26];
    Hashtable ht_matchList;

    /// <summary>
    /// Count of cards the player has turned face up and not yet resolved; taps are ignored once it
    /// reaches 2.
    /// </summary>
    int flipped = 0;
    /// <summary>
    /// Cards with a running tween; the game can only end when this is back to zero.
    /// </summary>
    int anyCardAnimating = 0;
    /// <summary>
    /// Shared by the match pulse chain: each callback edits this table in place, so starting
    /// another match sequence replaces the table the earlier cards' next steps will use.
    /// </summary>
    Hashtable ht_match;
    Hashtable ht_misMatch;

    bool firstRun = true;

    
    /// <summary>
    /// Called before each round with the card back texture. The grid positions are read from the
    /// placeholder cards in the scene only on the first call, since those placeholders are
    /// destroyed right after.
    /// </summary>
    public void InitGame(Texture2D back)
    {
        cardBack = back;
        print("OnEnable: goCards.count is " + goCards.Length);
        limit = matchLimit;
        System.Array.Clear(madeMatches, 0, madeMatches.Length);
        adScreen.active = false;
        adScreen.SetActiveRecursively(false);
        Initialize_Icon();

        if (firstRun)
        {
            firstRun = false;
            vTopCardsPos = new Vector3[goTopCards.Length];
            // Placeholders in goCards are laid out row-major: a 4-wide grid puts column 1 of row 2
            // at index 2*4+1 = 9.
            vCardsPos        = new Vector3[width, height];
            print("goCards.count is " + goCards.Length);
            // Stored as the combined scale of a placeholder and this object so spawned cards,
            // which are not children here, come out the same size.
            float x = goCards[0].transform.localScale.x * this.gameObject.transform.localScale.x;
            float y = goCards[0].transform.localScale.y * this.gameObject.transform.localScale.y;
            float z = goCards[0].transform.localScale.z * this.gameObject.transform.localScale.z;
            vCardsScale = new Vector3(x, y, z);
            cardDB = new Card[width, height];

            for (int i = 0; i < goTopCards.Length; ++i)
            {
                vTopCardsPos[i] = goTopCards[i].transform.position;
                Object.Destroy(goTopCards[i]);
            }

            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    int iPos = (row * width) + col;
                    vCardsPos[col, row] = goCards[iPos].transform.position;
                    Object.Destroy(goCards[iPos]);
                }
            }

        }
    }
    
    /// <summary>
    /// Rebuilds the face-to-index lookup and the shuffled list of faces still to be dealt; each
    /// face goes in twice so it can form a pair.
    /// </summary>
    void Initialize_Icon()
    {
        ht_matchList = new Hashtable();
        for (int i = 0; i < all_animals.Count; ++i)
        {
            // Add throws on a duplicate key, so every texture in all_animals needs a distinct
            // name.
            ht_matchList.Add(all_animals[i].name, i);
        }

        int dbg = 0;
        Debug.Log((dbg++).ToString());
        flipped = 0;
        playList = new List<Texture2D>();

        // With limit 26 and 10 faces: 2 full passes add 20 pairs, and 6 leftover pairs come from
        // faces picked at random.
        int leftOver = limit % all_animals.Count;
        int multiplier = limit / all_animals.Count;

        Debug.Log((dbg++).ToString());

        for (int i = 0; i < multiplier; ++i)
        {
            for (int j = 0; j < all_animals.Count; ++j)
            {
                Texture2D tempTex = all_animals[j];
                playList.Add(tempTex);
                playList.Add(tempTex);
            }
        }
        
        Debug.Log((dbg++).ToString());

        //The remaining out of 26 deficit is equally filled here
        List<Texture2D> leftOverFaces = new List<Texture2D>(all_animals);
        for (int i = 0; i < leftOver; ++i)
        {
            Texture2D tempTex = leftOverFaces[Random.Range(0, leftOverFaces.Count)];
            playList.Add(tempTex);
            playList.Add(tempTex);
            // Removing the picked face from this round's copy keeps leftover pairs from repeating
            // a face, and all_animals stays whole for later rounds.
            leftOverFaces.Remove(tempTex);
        }

        Debug.Log((dbg++).ToString());

        Randomizer(playList);
        Debug.Log((dbg++).ToString());
        Randomizer(playList);
        Debug.Log((dbg++).ToString());
    }

    /// <summary>
    /// Swaps each slot with one at a lower index; the integer Random.Range never returns i, so no
    /// element stays in place on a pass.
    /// </summary>
    void Randomizer(Texture2D[] arrayA)
    {
        for (int i = arrayA.Length -1; i > 0; --i)
        {
            int rInt = Random.Range(0, i);
            Texture2D tempTex = arrayA[i];
            arrayA[i] = arrayA[rInt];
            arrayA[rInt] = tempTex;
        }
    }
    void Randomizer(List<Texture2D> arrayA)
    {
        for (int i = arrayA.Count - 1; i > 0; --i)
        {
            int rInt = Random.Range(0, i);
            Texture2D tempTex = arrayA[i];
            arrayA[i] = arrayA[rInt];
            arrayA[rInt] = tempTex;
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateBoard();
    }

    void UpdateBoard()
    {
        //Check if a card has been hit, animate and match!
        if (Input.GetMouseButtonDown(0) && flipped < 2)
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Only colliders within 2000 units of the camera can be tapped.
            if (Physics.Raycast(ray, out hit, 2000))
            {
                try
                {
                    CheckFlipOverCard(hit.transform.gameObject);
                }
                catch (System.Exception ex)
                {
                    print("error:" + ex);
                }
            }
        }

        // Runs every frame even without input, so pair checks, refilling and the end test keep
        // going while animations finish.
        CheckForMatch();
        CheckForHoles();
        CheckForGameOver();
    }

    void CheckFlipOverCard(GameObject hit)
    {
        // A y angle above 170 means the card is still face down; face-up cards ignore taps.
        if (hit.transform.eulerAngles.y > 170)
        {
            //Get the card
            Card cHit = FindCard(hit);

            //Make sure the card isn't currently animating.
            if (cHit.isAnimating == false)
            {
                cHit.isAnimating = true;
                anyCardAnimating++;
                FlipFace(cHit);
                flipped++;
            }
        }
    }

    /// <summary>
    /// Looks up the grid entry by object name, so names must stay unique per slot; FallDownCard and
    /// SpawnNewCard rename cards when they move.
    /// </summary>
    Card FindCard(GameObject hit)
    {
        for (int r = 0; r < height; ++r)
        {
            for (int c = 0; c < width; ++c)
            {
                if (cardDB[c, r] != null)
                {
                    Card temp = cardDB[c, r];
                    if (temp.cardObject.name == hit.name)
                    {
                        return temp;
                    }
                }
            }
        }

        // With no hit this returns a blank Card, which the caller then uses as if it were on the
        // board.
        return new Card();
    }

    void FlipFace(Card cCard)
    {
        Hashtable ht_flip = new Hashtable();
        // The face-up pose depends on the board's z tilt: 0 on a flat board, otherwise flipped on
        // x and y.
        if (rotationZ == 0)
        {
            ht_flip.Add("rotation", new Vector3(0, 0, rotationZ));
        }
        else
        {
            ht_flip.Add("rotation", new Vector3(180, 180, rotationZ));
        }
        ht_flip.Add("time", time_to_flip);
        ht_flip.Add("oncomplete", "DoneAnimating");
        ht_flip.Add("onCompleteTarget", cameraTarget);
        ht_flip.Add("oncompleteparams", cCard);

        iTween.RotateTo(cCard.cardObject, ht_flip);
        // Marks the card face up at once, before the turn ends, so CheckForMatch can pair it as
        // soon as both cards stop animating.
        cCard.flipped = 1;
    }

    /// <summary>
    /// Scans the whole board each frame for face-up cards and resolves a pair once neither card is
    /// still animating.
    /// </summary>
    void CheckForMatch()
    {
        List<Card> fList = new List<Card>();

        for (int r = 0; r < height; ++r)
        {
            for (int c = 0; c < width; ++c)
            {
                if (cardDB[c, r] != null)
                {
                    Card temp = cardDB[c, r];
                    //If the card is flipped over, add it to the 
                    //Flipped over list.
                    if (temp.flipped == 1)
                    {
                        fList.Add(temp);
                    }
                }
            }
        }
        if (fList.Count > 2)
        {
            //this should never happen... Ever :S
            print("Big error, more than 2 cards flipped over...");
            //Rather than just breaking the flipped counter, reset the flipped cards.
            foreach (Card t in fList)
            {
                t.flipped = 0;
                FlipBack(t);
            }
        }
        else if (fList.Count == 2)
        {
            Card cOneCard = fList[0];
            Card cTwoCard = fList[1];

            //Check if the textures are being animated, like
            //match or misMatch... Data trap card is animating
            if (cOneCard.isAnimating == false && cTwoCard.isAnimating == false)
            {
                //Get texture info from each card
                int iOneCard = (int)ht_matchList[cOneCard.GetCardFace()];
                int iTwoCard = (int)ht_matchList[cTwoCard.GetCardFace()];

                if (iOneCard == iTwoCard)
                {
                    //MATCH

                    // Order Card Matching

                    //Check for order game type and that we are in the 2x3 board layout
                    if (gameType == "Alphabet" && layout == "2x3")
                    {
                        //Check to see if the card was matched in order
                        //ie. X(0 of 26 cards matched) < Y (3 of 26 cards matched)
                        if (MatchedInOrder(iOneCard))
                        {
                            //Matched in order, animate the cards
                            //as a match and add it to the made matches list.
                            MatchAnimationSequence(cOneCard);
                            MatchAnimationSequence(cTwoCard);
                            // An accepted match counts down limit; the game ends when it and
                            // playList are both empty.
                            limit--;
                            MatchMade(iOneCard);
                        }
                        else
                        {
                            MatchAnimationSequence(cOneCard);
                            MatchAnimationSequence(cTwoCard);

                            // The coin only picks which card goes back into playList first, so the
                            // two copies are not always re-dealt in the same order.
                            float coin = Random.Range(0f, 1f);

                            if (coin >= .5)
                            {
                                //Add the cards back into the
                                //list because they were not
                                //picked in order...
                                Requeue(cOneCard);
                                Requeue(cTwoCard);
                            }
                            else
                            {
                                Requeue(cTwoCard);
                                Requeue(cOneCard);
                            }
                        }
                    }
                    // Color Card Matching
                    else if (gameType == "Color" || gameType == "Alphabet")
                    {
                        //If the cards are identical in their face, don't match them
                        if (cOneCard.GetCardFace() == cTwoCard.GetCardFace())
                        {
                            MisMatchAnimSequence(cOneCard);
                            MisMatchAnimSequence(cTwoCard);
                        }
                        else
                        {
                            MatchAnimationSequence(cOneCard);
                            MatchAnimationSequence(cTwoCard);
                            limit--;
                        }
                    }
                    // Icon Type Card Matching
                    else
                    {
                        MatchAnimationSequence(cOneCard);
                        MatchAnimationSequence(cTwoCard);
                        limit--;
                    }
                }
                else
                {
                    //Flip back
                    MisMatchAnimSequence(cOneCard);
                    MisMatchAnimSequence(cTwoCard);
                }
            }
        }
    }
    /// <summary>
    /// Puts a card's face back into the deal list. At index 2 it will not be the next one or two
    /// cards dealt.
    /// </summary>
    void Requeue(Card cCard)
    {
        //If the list is 0 or 1 you add it
        //Otherwise insert it so the cards can't be matched immediately.
        if (playList.Count == 0 || playList.Count == 1)
        {
            playList.Add(cCard.GetCardFaceTexture());
        }
        else
        {
            //Insert it after the next available texture
            playList.Insert(2, cCard.GetCardFaceTexture());
        }
        
    }

    /// <summary>
    /// True when every made-match slot below idx is set; idx 0 always passes because the loop is
    /// empty.
    /// </summary>
    bool MatchedInOrder(int idx)
    {
        for (int i = 0; i < idx; ++i)
        {
            if (madeMatches[i] == 0)
            {
                return false;
            }
        }
        return true;
    }

    void MatchMade(int idx)
    {
        madeMatches[idx] = 1;
    }

    /// <summary>
    /// Turns a card face down by adding 180 degrees on y and frees one of the two tap slots;
    /// DoneAnimating runs when the turn ends.
    /// </summary>
    public void FlipBack(Card cCard)
    {
        cCard.flipped = 0;
        flipped--;

        Hashtable ht_flip = new Hashtable();
        ht_flip.Add("y", 180f);
        ht_flip.Add("time", time_to_flip);
        ht_flip.Add("oncomplete", "DoneAnimating");
        ht_flip.Add("onCompleteTarget", cameraTarget);
        ht_flip.Add("oncompleteparams", cCard);

        iTween.RotateAdd(cCard.cardObject, ht_flip);
    }

    //A match, animate the cards
    void MatchAnimationSequence(Card cCard)
    {
        // Pulse grows the card by 7.5%; the chain is ScaleTo up, then Anim_PulseShrinkCard1,
        // Anim_PulseCard, Anim_PulseShrinkCard2, Anim_ShrinkCard and finally Anim_DestroyCard.
        float value = 1.075f;
        float time = 0.2f;

        ht_match = new Hashtable();
        Vector3 origScale = cCard.cardObject.transform.localScale;
        Vector3 newScale = new Vector3(cCard.cardObject.transform.localScale.x * value,
            cCard.cardObject.transform.localScale.y * value, cCard.cardObject.transform.localScale.z * value);

        ht_match.Add("scale", newScale);
        ht_match.Add("time", time);
        ht_match.Add("onCompleteTarget", cameraTarget);
        ht_match.Add("oncomplete", "Anim_PulseShrinkCard1");
        ht_match.Add("oncompleteparams", cCard);
        cCard.isAnimating = true;
        anyCardAnimating++;

        iTween.ScaleTo(cCard.cardObject, ht_match);
        
        // Changed after ScaleTo has read the table, so the next step in the chain, which reuses
        // ht_match, scales back to the original size.
        ht_match["scale"] = origScale;
    }

    //A mismatch, animate the cards
    void MisMatchAnimSequence(Card cCard)
    {
        ht_misMatch = new Hashtable();
        float misMatchTime = .15f;
        float misMatchAngle = 15f;

        // Mismatch wobble: +15, then -30 in Anim_RockLeft, then +15 in Anim_RockMid brings z back
        // to 0 before FlipBack.
        ht_misMatch.Add("z", misMatchAngle);
        ht_misMatch.Add("time", misMatchTime);
        ht_misMatch.Add("onCompleteTarget", cameraTarget);
        ht_misMatch.Add("oncomplete", "Anim_RockLeft");
        ht_misMatch.Add("oncompleteparams", cCard);
        cCard.isAnimating = true;
        anyCardAnimating++;

        iTween.RotateAdd(cCard.cardObject, ht_misMatch);
    }

    //The ordering mismatch
    void MisOrderAnimSequence(Card cCard)
    {
        ht_misMatch = new Hashtable();
        float time = 1f;

        ht_misMatch.Add("z", 0f);
        ht_misMatch.Add("time", time);
        ht_misMatch.Add("onCompleteTarget", cameraTarget);
        ht_misMatch.Add("oncomplete", "FlipBack");
        ht_misMatch.Add("oncompleteparams", cCard);
        cCard.isAnimating = true;
        anyCardAnimating++;

        iTween.RotateAdd(cCard.cardObject, ht_misMatch);
    }

    /// <summary>
    /// Scans bottom-up so a card moves into a hole below it before the card above it is checked;
    /// each card falls one row per frame.
    /// </summary>
    void CheckForHoles()
    {
        for (int r = (height - 1); r >= 0; --r)
        {
            for (int c = (width - 1); c >= 0; --c)
            {
                //Check if the card at a location has fallen through
                //If true, then move the card down and update the database.
                if (r < (height - 1) && cardDB[c, r] != null && cardDB[c, r + 1] == null)
                {
                    Card card_hit = cardDB[c, r];
                    FallDownCard(card_hit);
                }
            }
        }

        //New cards animate from the top, always
        for (int c = (width - 1); c >= 0; --c)
        {
            if (cardDB[c, 0] == null)
            {
                SpawnNewCard(c);
            }
        }

    }

    void FallDownCard(Card card_hit)
    {
        // The tween runs toward the slot one row down while the grid entry moves at once, so the
        // slot counts as filled before the card gets there.
        iTween.MoveTo(card_hit.cardObject, vCardsPos[card_hit.posX,card_hit.posY+1], time_to_fall);
        RemoveFromDBase(card_hit);

        card_hit.posY += 1;
        card_hit.SetName("Card(" + card_hit.posY + " :" + card_hit.posX + ")");
        cardDB[card_hit.posX, card_hit.posY] = card_hit;
    }

    void RemoveFromDBase(Card card)
    {
        cardDB[card.posX, card.posY] = null;
    }

    void SpawnNewCard(int posX)
    {
        //Spawn Card from TopCardPos[] array.

        GameObject goNewCard = Instantiate(cardPrefab, vTopCardsPos[posX], Quaternion.identity) as GameObject;
        Quaternion qCardRot = Quaternion.identity;
        qCardRot.eulerAngles = new Vector3(0, cardRotation, rotationZ);
        goNewCard.transform.rotation = qCardRot;
        // Both the start position and the scale come from the values captured on the first
        // InitGame.
        Card newCard = new Card(goNewCard, vTopCardsPos[posX], vCardsScale);
        
        //Assign a texture playList to the card
        if (RandomCardTexture(ref newCard))
        {
            //Finalize its name, card back
            //posX and posY
            newCard.SetName("Card(0:" + posX + ")");
            newCard.SetCardBack(cardBack);
            newCard.posX = posX;
            newCard.posY = 0;

            //Add it to the database and
            //Animate it
            AddToDB(newCard);
            iTween.MoveTo(newCard.cardObject, vCardsPos[newCard.posX, newCard.posY], time_to_fall);
        }
        else
        {
            // With nothing left to deal the empty object is destroyed and the slot stays null, so
            // this column is tried again every frame.
            Object.Destroy(goNewCard);
        }
    }

    bool SetAlphabetCardTexture(Card card)
    {
        if (playList.Count > 0)
        {
            card.SetCardFace(FindTextureByName(playList, playList[0].name));
            playList.Remove(playList[0]);
            return true;
        }
        else
            return false;
    }

    //The spawn logic goes here...
    bool RandomCardTexture(ref Card card)
    {
        //Check for playfield saturation... Finish the game
        if (playList.Count == 0)
        {
            return false;
        }
        else
        {
            float totalCards = (height * width);
            float saturation = 0;

            //To be used in the spawn logic
            float randomCoin = Random.Range(0f, 1f);
            List<int> totalCardsIntList = new List<int>();
            List<int> totalCardsIntListCopy = new List<int>();
            List<string> totalCardsStringList = new List<string>();
            List<string> totalCardsStringListCopy = new List<string>();

            //Loop through the whole database, if a card texture exists
            //add it into the list
            for (int r = 0; r < height; ++r)
            {
                for (int c = 0; c < width; ++c)
                {
                    if (cardDB[c, r] != null)
                    {
                        Card temp = cardDB[c, r];
                        totalCardsIntList.Add((int)ht_matchList[temp.GetCardFace()]);
                        totalCardsIntListCopy.Add((int)ht_matchList[temp.GetCardFace()]);
                        totalCardsStringList.Add(temp.GetCardFace());
                        totalCardsStringListCopy.Add(temp.GetCardFace());
                        saturation++;
                    }
                }
            }
            //////////////
            // Spawn Attempt To Match Existing Logic
            //  If its true, run the following logic, else skip it
            //      check for the number of matches
            //          If there aren't any, process random texture
            //          Else process to match an existing card
            /////////////
            //Spawn a match to a card
            if (randomCoin < (saturation / totalCards))
            {
                print("Spawn a match to existing card.");
                // Matches counts ordered pairs, so one pair on the board already gives 2.
                if (Matches(totalCardsIntList) >= 2)
                {
                    //Too many match situations, fall through for a random texture
                    print("Too many matches...");
                    SetRandomTexture(ref card);
                    return true;
                }
                else
                {
                    if (totalCardsIntList.Count != totalCardsStringList.Count)
                    {
                        print ("RandomCardTexture Count Error!");
                        return false;
                    }
                    MatchExistingCard(ref totalCardsIntList,ref totalCardsStringList,
                        ref totalCardsIntListCopy, ref totalCardsStringListCopy, ref card);
                    return true;
                }
            }
            //Spawn Random Card Logic
            else
            {
                //Check for match in case logic missed it
                if (Matches(totalCardsIntList) >= 2)
                    MatchExistingCard(ref totalCardsIntList, ref totalCardsStringList,
                        ref totalCardsIntListCopy, ref totalCardsStringListCopy, ref card);
                else
                    SetRandomTexture(ref card);
                return true;
            }
            
        }
    }

    //Looks through the int array and counts the number of matches
    //Returns the count
    int Matches(List<int> playBoard)
    {
        int i = 0;
        for (int x = 0; x < playBoard.Count; ++x)
        {
            for (int y = 0; y < playBoard.Count; ++y)
            {
                //If index x and index y are the same and they are not the same index, we have a match
                if(playBoard[x] == playBoard[y] && x != y)
                {
                    ++i;
                }
            }
        }
        return i;
    }

    /// <summary>
    /// Deals the face of a card on the board that has no partner yet. If no such face is still in
    /// playList, the card is left without a face.
    /// </summary>
    void MatchExistingCard(ref List<int> playBoard, ref List<string> sPlayBoard, 
        ref List<int> pbCopy, ref List<string> spbCopy, ref Card card)
    {
        for (int x = 0; x < playBoard.Count; ++x)
        {
            for (int y = 0; y < playBoard.Count; ++y)
            {
                if(playBoard[x] == playBoard[y] && x != y)
                {
                   // -100 and "RemoveMe" flag paired cards for removal; the int and string copies
                   // stay aligned index for index.
                   pbCopy[x] = -100;
                   spbCopy[x] = "RemoveMe";
                   pbCopy[y] = -100;
                   spbCopy[y] = "RemoveMe";
                }
            }
        }

        //Prepare the copy pass to get a match string
        while (pbCopy.Contains(-100)) pbCopy.Remove(-100);
        while (spbCopy.Contains("RemoveMe")) spbCopy.Remove("RemoveMe");

        if (pbCopy.Count > 0)
        {
            int rInt = Random.Range(0, pbCopy.Count);
            print("pbCopy.Count is " + pbCopy.Count + ". rInt is " + rInt);

            string textureName = spbCopy[rInt];

            print("Spawn match to existing card: " + textureName);
            //Set the card face to be the new texture.
            foreach (Texture2D t in playList)
            {
                if (t.name == textureName)
                {
                    card.SetCardFace(t);
                    playList.Remove(t);
                    break;
                }
            }
        }
        else
        {
            SetRandomTexture(ref card);
        }
    }

    //Find the index
    List<string> IndexToCardName(int mIndex)
    {
        List<string> listToReturn = new List<string>();
        foreach (string key in ht_matchList.Keys)
        {
            //If the names index matches to the mIndex, add the name to the list
            if ((int)ht_matchList[key] == mIndex)
            {
                listToReturn.Add(key);
            }
        }
        return listToReturn;
    }

    //Matches the string to the other string based on the hashtable key.
    List<string> FindMatchByKey(int key, string str)
    {
        List<string> returnable = new List<string>();

        //Should never be -1
        int index = -1;
        foreach (string item in ht_matchList.Keys)
        {
            if (item == str)
            {
                index = (int)ht_matchList[item];
                continue;
            }
        }

        if (index == -1)
        {
            return returnable;
        }
        else
        {
            foreach (string item in ht_matchList.Keys)
            {
                if ((int)ht_matchList[item] == index)
                {
                    returnable.Add(item);
                }
            }
            return returnable;
        }
    }

    //Matches the string to the other string based on the hashtable value.
    string FindMatchByName(string str)
    {
        string returnable = "";
        int index = (int)ht_matchList[str];

        if (gameType == "Icon")
        {
            return str;
        }

        foreach (string item in ht_matchList.Keys)
        {
            if((int)ht_matchList[item] == index)
            {
                if (str != item)
                {
                    returnable = item;
                }
            }
        }
        return returnable;
    }

    void SetRandomTexture(ref Card card)
    {
        int rint = Random.Range(0, playList.Count);
        Texture2D t = playList[rint];
        print("Spawn random card: " + playList[rint].name);
        playList.RemoveAt(rint);
        card.SetCardFace(t);
    }

    //Compares the textureName to the t2dArray and returns a texture
    Texture2D FindTextureByName(List<Texture2D> t2dArray, string textureName)
    {
        foreach (Texture2D texture in t2dArray)
        {
            if (texture.name == textureName)
            {
                return texture;
            }
        }
        print("****************\nERROR: Texture not found...");
        // Returns a blank 128x128 texture rather than null when the name is not found.
        return new Texture2D(128, 128);
    }

    void AddToDB(Card card)
    {
        cardDB[card.posX, card.posY] = card;
    }

    void CheckForGameOver()
    {
        //We should always keep track of this anyways... WHEW
        if (playList.Count == 0 && limit == 0 && anyCardAnimating == 0)
        {
            youdidit.SetActiveRecursively(true);
            this.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Animation Functions
    /// </summary>
    public void Anim_RockMid(Card cCard)
    {
        ht_misMatch = new Hashtable();
        float misMatchTime = .15f;
        float misMatchAngle = 15f;

        ht_misMatch.Add("z", misMatchAngle);
        ht_misMatch.Add("time", misMatchTime);
        ht_misMatch.Add("onCompleteTarget", cameraTarget);
        ht_misMatch.Add("oncomplete", "FlipBack");
        ht_misMatch.Add("oncompleteparams", cCard);

        iTween.RotateAdd(cCard.cardObject, ht_misMatch);
    }

    public void Anim_RockLeft(Card cCard)
    {
        ht_misMatch = new Hashtable();
        float misMatchTime = .15f;
        float misMatchAngle = -30f;

        ht_misMatch.Add("z", misMatchAngle);
        ht_misMatch.Add("time", misMatchTime);
        ht_misMatch.Add("onCompleteTarget", cameraTarget);
        ht_misMatch.Add("oncomplete", "Anim_RockMid");
        ht_misMatch.Add("oncompleteparams", cCard);

        iTween.RotateAdd(cCard.cardObject, ht_misMatch);
    }

    public void DoneAnimating(Card cCard)
    {
        anyCardAnimating--;
        cCard.isAnimating = false;
    }

    public void Anim_DestroyCard(Card cCard)
    {
        Object.Destroy(cCard.cardObject);
        RemoveFromDBase(cCard);
        // A destroyed card also frees its tap slot; its pulse chain raised anyCardAnimating, which
        // this lowers.
        flipped--;
        anyCardAnimating--;
    }

    public void Anim_ShrinkCard(Card cCard)
    {
        float value = .01f;
        Vector3 newScale = new Vector3(cCard.cardObject.transform.localScale.x * value,
            cCard.cardObject.transform.localScale.y * value, cCard.cardObject.transform.localScale.z * value);

        ht_match["oncomplete"] = "Anim_DestroyCard";
        ht_match["oncompleteparams"] = cCard;
        ht_match["time"] = .5f;

        // Either path leaves scale at 1% of the current size in the shared table for the final
        // shrink.
        if (!ht_match.Contains("scale"))
        {
            ht_match.Add("scale", newScale);
        }
        else
        {
            ht_match["scale"] = newScale;
        }

        // Removes any "z" key so the scale tween takes only scale from the table.
        if (ht_match.Contains("z"))
        {
            ht_match.Remove("z");
        }

        iTween.ScaleTo(cCard.cardObject, ht_match);
    }

    public void Anim_PulseShrinkCard2(Card cCard)
    {
        ht_match["oncomplete"] = "Anim_ShrinkCard";
        ht_match["oncompleteparams"] = cCard;
        ht_match["time"] = .1f;
        iTween.ScaleTo(cCard.cardObject, ht_match);
    }

    public void Anim_PulseCard(Card cCard)
    {
        float value = 1.075f;
        float time = 0.2f;

        ht_match = new Hashtable();
        Vector3 origScale = cCard.cardObject.transform.localScale;
        Vector3 newScale = new Vector3(cCard.cardObject.transform.localScale.x * value,
            cCard.cardObject.transform.localScale.y * value, cCard.cardObject.transform.localScale.z * value);

        ht_match.Add("scale", newScale);
        ht_match.Add("time", time);
        ht_match.Add("onCompleteTarget", cameraTarget);
        ht_match.Add("oncomplete", "Anim_PulseShrinkCard2");
        ht_match.Add("oncompleteparams", cCard);

        iTween.ScaleTo(cCard.cardObject, ht_match);

        ht_match["scale"] = origScale;
    }

    public void Anim_PulseShrinkCard1(Card cCard)
    {
        ht_match["oncomplete"] = "Anim_PulseCard";
        ht_match["oncompleteparams"] = cCard;
        ht_match["time"] = .1f;
        iTween.ScaleTo(cCard.cardObject, ht_match);
    }
    
}
