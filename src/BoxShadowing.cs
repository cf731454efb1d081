using UnityEngine;

using Controller.InGame;

/// <summary>
/// Shadow effects for one block: a start shadow that fades out after the block falls, and an end
/// shadow that grows while the block fades when it is cleared.
/// </summary>
public class BoxShadowing : MonoBehaviour {
	float startTime = 0;
	float endTime = 0;

    float scaleFactor = 0.2f;
    float alphaFactor = 0.2f;
    float scaleQuantity = 0.07f;

    bool startAnim = true;
	bool endAnim = false;

	GameObject shadowStart;
	SpriteRenderer shadowStartRenderer;

	GameObject shadowEnd;
	SpriteRenderer shadowEndRenderer;
	Sprite BlockShadow;

	Color BlockColor;
	Color VoidColor;

    Block attachedBlock;

	SpriteRenderer gameObjectSR;

	public void GetStarted(Sprite blockShadow, Sprite blockShadowTight, Color blockColor, Color voidColor, Block block){
        attachedBlock = block;
        attachedBlock.isAnimating = true;

        gameObjectSR = GetComponent<SpriteRenderer> ();

		BlockShadow = blockShadow;
		BlockColor = blockColor;
		VoidColor = voidColor;

		//Create a start shadow effect underneath the falling block.
		shadowStart = Instantiate (gameObject,attachedBlock.board.Transform);
		Destroy (shadowStart.GetComponent<BoxShadowing> ());
		shadowStart.name = "Shadow_Start";
		shadowStart.transform.position = gameObject.transform.position;
		shadowStartRenderer = shadowStart.GetComponent<SpriteRenderer> ();
		shadowStartRenderer.sortingOrder = 10;

        // Instrument 2 uses the tight sprite and slower factors. Instrument 5 uses larger, faster
        // factors.
        if (DataStoredOnDevice.GameData.Instrument == 2)
        {
            alphaFactor = 0.04f;
            scaleFactor = 0.09f;
            shadowStartRenderer.sprite = blockShadowTight;
        }
        else if (DataStoredOnDevice.GameData.Instrument == 5)
        {
            alphaFactor = 0.5f;
            scaleFactor = 0.45f;
            shadowStartRenderer.sprite = BlockShadow;
        }
        else
        {
            shadowStartRenderer.sprite = BlockShadow;
        }

		shadowStartRenderer.color = BlockColor;
	}

	void Update(){

		//The shadow will change colour from the block color to a transparent version of the block
		//Once that happens, they will be destroyed
		if (startAnim) {
			startTime += Time.deltaTime;

			// Growth uses the accumulated time, so it speeds up every frame. Y is set from X, so
			// the shadow stays square.
			shadowStart.transform.localScale = new Vector3(
				shadowStart.transform.localScale.x + startTime * scaleFactor, 
				shadowStart.transform.localScale.x + startTime * scaleFactor,
				1
			);

			// The alpha drop also grows with time. Starting from alpha 1 at 60 fps with a factor
			// of 0.2, alpha reaches 0 after about 24 frames (0.4 s).
			shadowStartRenderer.color = new Color (shadowStartRenderer.color.r, shadowStartRenderer.color.g, 
                shadowStartRenderer.color.b, shadowStartRenderer.color.a - startTime * alphaFactor);

			if (shadowStartRenderer.color.a <= 0) {
                startAnim = false;
                attachedBlock.isAnimating = false;
                Destroy (shadowStart);
			}
		}

		//When destroying the block, an end shadow will appear where the block was, and be made bigger until 
		//it's transparent. Meanwhile the block itself fades out.
		if(endAnim){
			endTime += Time.deltaTime;	

			shadowEnd.transform.localScale = new Vector3(
				shadowEnd.transform.localScale.x + endTime * scaleFactor, 
				shadowEnd.transform.localScale.x + endTime * scaleFactor,
				1
			);

			shadowEndRenderer.color = new Color (shadowEndRenderer.color.r, shadowEndRenderer.color.g,
                shadowEndRenderer.color.b, shadowEndRenderer.color.a - endTime * alphaFactor);

			if (gameObjectSR.color.a > 0) {
				// A fixed step per frame, so the fade depends on frame rate. From alpha 1 it takes
				// about 15 frames.
				gameObjectSR.color = new Color (gameObjectSR.color.r, gameObjectSR.color.g, gameObjectSR.color.b, gameObjectSR.color.a - scaleQuantity);	//Reduced the alpha of the block colour
			}

			if (shadowEndRenderer.color.a <= 0) {
				endAnim = false;
                attachedBlock.isAnimating = false;
                attachedBlock.isClearAnimating = false;
                Destroy (shadowEnd);
                // Removes the block itself along with its end shadow.
                Destroy (gameObject);
			}
		}
	}

	public void DestroyBlock(){
        attachedBlock.isAnimating = true;
        attachedBlock.isClearAnimating = true;

		shadowEnd = Instantiate (gameObject,attachedBlock.board.Transform);
		shadowEnd.transform.position = gameObject.transform.position;
		// Starts at the block's current size.
		shadowEnd.transform.localScale = gameObject.transform.localScale;
		Destroy (shadowEnd.GetComponent<BoxShadowing> ());
		shadowEnd.name = "Shadow_End";
		shadowEndRenderer = shadowEnd.GetComponent<SpriteRenderer> ();

		shadowEndRenderer.sprite = BlockShadow;
		shadowEndRenderer.color = VoidColor;
		// Resets to the default speed for every instrument. The flags set above are cleared only
		// when this fade ends.
		scaleFactor = 0.2f;
		alphaFactor = 0.2f;
		endAnim = true;
	}

	//Used if a block is destroyed in the middle of animating.
	public void DestroyEverything(){
        attachedBlock.isAnimating = false;

		// A destroyed Unity object tests false, so this is safe to call after either shadow is
		// already gone.
		if (shadowStart) {
			Destroy (shadowStart);
		}

		if (shadowEnd) {
			Destroy (shadowEnd);
			if(gameObjectSR.color.a < 1  && gameObjectSR.color.a > 0)
			{
				gameObjectSR.color = new Color (gameObjectSR.color.r, gameObjectSR.color.g, gameObjectSR.color.b, 0);	//Reduced the alpha of the block colour
			}
		}
	}

	//Used if a block is destroyed in the middle of animating.
	public void DestroyShadows(){
        attachedBlock.isAnimating = false;

		if (shadowStart) {
			Destroy (shadowStart);
		}

		if (shadowEnd) {
			Destroy (shadowEnd);
		}
	}

    /// <summary>
    /// Calls for the animation to be faster for certain instruments
    /// </summary>
	public void FadeFaster(){
        // Only instrument 2 runs slower than the default, so it is the only one sped up.
        if(DataStoredOnDevice.GameData.Instrument == 2){
            scaleFactor = 0.2f;
            alphaFactor = 0.2f;
        }
	}
}
