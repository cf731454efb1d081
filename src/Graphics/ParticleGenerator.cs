/*
 * Spawns and maintains the decorative scene objects for whichever art number is selected, in two
 * modes: a full scene placed under this generator, and a smaller preview that adds objects under
 * parent transforms passed in by the caller. ChangeArt sets the mode and the art number. In full
 * mode it first destroys everything it tracked before. It then creates the art's prefabs, either
 * directly or through coroutines that create them at the end of the frame. Update reads the same
 * artSelector and isNewWorld every frame to respawn objects on timers, or in preview mode to run
 * the rain cycle and jellyfish respawns under the parents that ChangeArt saved. Every created
 * object is recorded in particlesList, the only list this class destroys from, and exceptions in
 * both entry points go to errorController with codes GPG100 and GPG101.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Graphics
{
    /// <summary>
    /// As a MonoBehaviour, Update runs every frame while the component is enabled. With the default
    /// artSelector of 0, Update has no work in either mode, so nothing respawns until ChangeArt or
    /// the Inspector selects another art.
    /// </summary>
    public class ParticleGenerator : MonoBehaviour
	{
        /// <summary>
        /// Receives the message of any exception caught in ChangeArt or Update, prefixed GPG100 or
        /// GPG101, always with false as the second argument. The catch blocks call it without a
        /// null check, so it has to be assigned.
        /// </summary>
        public Controller.ErrorController errorController;

		/// <summary>
		/// Prefabs cloned by ChangeArt, Update and the coroutines; the switch cases fix which ones
		/// an art uses. For example, art 3 uses partObject3 and partObject4, art 2 and the preview
		/// rain use partObject2, and art 16 uses partWave once and partFish repeatedly.
		/// </summary>
		public GameObject partObject1, partObject2, partObject3, partObject4, partObjectAurora, partObjectAuroraNewHome, partDust, partWind, partJungle, partJungleNewHome, partMist, partMistNewHome, partJelly, partJellyNewHome, partAlgeriaHills, partAstronomyNight, partSmokingGrass, partTornado, partPeach, partIce, partBird, partWave, partFish, partBalls, partNazona1, partNazona2, partPapel, partAutumn, partGeo, partGrain, partStraw, partEclipse;

		/// <summary>
		/// Chooses the case in ChangeArt and the per-frame work in Update. Values outside 0 to 24
		/// match no case, so ChangeArt creates nothing for them.
		/// </summary>
		public int artSelector;

		/// <summary>
		/// Sprite written over the renderer of each partObject1 copy made for art 1; art 0 keeps
		/// the prefab's own sprite.
		/// </summary>
		public Sprite part2;

        /// <summary>
        /// Rain-cycle phase lengths in seconds and drop counts per phase, read only by the preview
        /// branch of Update. Every preview ChangeArt call overwrites all five with 1, 4, 2, 4 and
        /// 6, and each completed cycle sets the idle length to 7. The counts are floats compared
        /// with an int loop index, so 4f gives exactly four drops.
        /// </summary>
        float part3IdleTime = 10f;
        float part3NormalRainTime = 7f;
        float part3HardRainTime = 3f;
        float part3NormalRainCount = 15f;
        float part3HardRainCount = 25f;
        /// <summary>
        /// part3Time is the position within the current rain cycle and returns to zero only when a
        /// cycle completes. part4Time counts toward the next partObject3 for art 3 and is zeroed
        /// when art 3 is chosen in full mode.
        /// </summary>
        float part3Time, part4Time;

        /// <summary>
        /// Phase flags for the rain cycle. A batch of drops spawns only on the frame a flag
        /// changes, so each phase spawns once however many frames it lasts. The cycle starts in the
        /// idle phase.
        /// </summary>
        bool rainNormalTime, rainIdleTime = true, rainHardTime;

        /// <summary>
        /// Seconds since the last bird pair for art 15, and the wait before the next one. The first
        /// wait is 10 s; each later wait is redrawn as a whole number from 7 to 39. left and right
        /// hold the BirdFlying components of the latest pair spawned by Update.
        /// </summary>
        float birdTime;
        float birdMaxTime = 10f;
        BirdFlying left, right;

        /// <summary>
        /// Fish timer for art 16: the first fish object appears after 4 s, and each later one after
        /// a whole number of seconds from 10 to 19.
        /// </summary>
        float fishTime;
        float fishMaxTime = 4f;

        /// <summary>
        /// Jellyfish respawn timer, used by the full-mode 15-second wave or the preview 10-second
        /// wave. jellyCount sets the size of full-mode waves only; preview waves always hold three.
        /// </summary>
        float jellyTime;
        int jellyCount = 5;

        /// <summary>
        /// Written on every ChangeArt call. Update reads it to choose between the full-scene
        /// respawn switch and the preview rain and jellyfish logic, and it is also passed to
        /// ParticleSmilingPond.StartFromGenerator.
        /// </summary>
        bool isNewWorld;
        /// <summary>
        /// Set from the _parentTransform argument when art 2 or 3 is chosen in either mode, and
        /// when art 8 is chosen in preview mode. Update's preview branch treats a non-null value as
        /// the sign that the matching effect may run, so a later art 2 call with a null parent
        /// stops the rain cycle again.
        /// </summary>
        Transform parentTransformSmilingPond, parentTransformOrangeRiver, parentTransformJelly;

        /// <summary>
        /// Pool of deactivated rain drops. This class only takes from it and empties it: the rain
        /// cycle reactivates entries from the front before creating new drops, and full-mode
        /// ChangeArt clears it. Being public, it can be filled from outside this class.
        /// </summary>
        public List<GameObject> rainListDeactive = new List<GameObject>();
        /// <summary>
        /// Every object this class creates is added here. Full-mode ChangeArt destroys and clears
        /// the whole list, while preview calls only append, so preview effects build up across
        /// calls. Entries destroyed elsewhere compare equal to null in Unity and are skipped by the
        /// destroy loop.
        /// </summary>
        public List<GameObject> particlesList = new List<GameObject>();

        /// <summary>
        /// Switches to art artNo. With _isNewWorld false, the previous set is destroyed first and
        /// objects go under this generator. With it true, nothing is removed, and cases that take
        /// _parentTransform place their objects under it. Preview case 5 reads
        /// _parentTransform.position, so a null parent there throws into the catch block.
        /// </summary>
        public void ChangeArt(int artNo, bool _isNewWorld = false, Transform _parentTransform = null)
		{
			try
			{
                // Both fields are written before any spawning, because the coroutines started
                // below read isNewWorld only when they resume.
                isNewWorld = _isNewWorld;
                artSelector = artNo;

                if (!isNewWorld)
				{
                    // Full mode destroys every tracked object. Unity destroys objects later in the
                    // frame, so the old ones still exist while the new ones are created below.
                    foreach (GameObject particle in particlesList)
                    {
                        if (particle)
                            Destroy(particle);
                    }
                    particlesList.Clear();

                    // Drops created by the rain cycle stay in particlesList while pooled, so the
                    // loop above has already destroyed them; here only the pool list is emptied.
                    if (rainListDeactive.Count > 0)
                        rainListDeactive.Clear();
                }
				else
				{
                    // Preview mode shortens the rain cycle and its batches. Traced through Update
                    // with these values: normal rain starts at 1 s, hard rain at 5 s, the second
                    // normal batch at 7 s, and the cycle resets at 11 s. Each call restores the
                    // 1-second idle, but part3Time keeps running.
                    part3IdleTime = 1f;
                    part3NormalRainTime = 4f;
                    part3HardRainTime = 2f;
                    part3NormalRainCount = 4f;
                    part3HardRainCount = 6f;
                }

                switch (artSelector)
				{
					case 0:
                        // Fifteen copies at random world positions. The int overload of
                        // Random.Range excludes its maximum, so x runs from -30 to 29 and y from
                        // -50 to 49. Setting parent afterwards keeps that world position.
                        for (int i = 0; i < 15; i++)
                        {
                            GameObject go = Instantiate(partObject1);
                            go.transform.position = new Vector2(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-50, 50));
                            go.transform.parent = transform;

                            particlesList.Add(go);
                        }
                        break;
					case 1:
                        if (!isNewWorld)
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                // Instantiate with a parent keeps the prefab's position as a local
                                // offset, and the generator's world position is then added on top.
                                // For a generator at (0, 10) and a prefab at (2, 0), the local
                                // position becomes (2, 10).
                                GameObject go = Instantiate(partObject1.gameObject, transform);
                                go.GetComponent<SpriteRenderer>().sprite = part2;
                                go.transform.localPosition += transform.position;

                                particlesList.Add(go);
                            }
                        }
                        else
                        {
                            // Preview variant: three copies under the caller's parent, each given
                            // SetNewHomeParams. The added offset is still this generator's
                            // position, not the parent's.
                            for (int i = 0; i < 3; i++)
                            {
                                GameObject go = Instantiate(partObject1.gameObject, _parentTransform);
                                go.GetComponent<SpriteRenderer>().sprite = part2;
                                go.GetComponent<ParticleNightMars>().SetNewHomeParams();
                                go.transform.localPosition += transform.position;

                                particlesList.Add(go);
                            }
                        }
                        break;
					case 2:
                        // The saved parent is what lets the preview rain cycle in Update start,
                        // and the later rain batches go under it. This first pond object is
                        // parented to the generator in both modes.
                        parentTransformSmilingPond = _parentTransform;

                        GameObject gosmilingPond = Instantiate(partObject2, transform);
                        gosmilingPond.transform.localPosition += transform.position;
                        gosmilingPond.GetComponent<ParticleSmilingPond>().StartFromGenerator(this, isNewWorld);

                        particlesList.Add(gosmilingPond);

                        break;
					case 3:
                        // Full mode starts three deferred sprites, one per vertical band (index 0
                        // bottom, 1 middle, 2 top), and creates one partObject3 at once. It
                        // restarts part4Time, so Update adds the next partObject3 only after more
                        // than 20 s. Preview mode creates only the middle-band sprite, under the
                        // saved parent.
                        parentTransformOrangeRiver = _parentTransform;

                        if (!isNewWorld)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                StartCoroutine(CreateParticleWOrangeRiver(j));
                            }

                            GameObject go = Instantiate(partObject3, transform);
                            go.transform.localPosition += transform.position;
                            part4Time = 0;

                            particlesList.Add(go);
                        }
                        else
                        {
                            StartCoroutine(CreateParticleWOrangeRiver(1));
                        }
                        break;
					case 4:
						// Full mode starts two aurora coroutines, one for the lower band and one
						// for the upper. Preview mode creates a single object from its own prefab
						// under the parent.
						if (!isNewWorld)
						{
                            for (int i = 0; i < 2; i++)
                            {
                                StartCoroutine(CreateParticleWAurora(i));
                            }
                        }
						else
						{
                            StartCoroutine(CreateParticleWAuroraSingle(_parentTransform));
						}
						break;
					case 5:
						if (!isNewWorld)
						{
                            // Full mode offsets both the dust and the wind object by the generator
                            // position, like the other direct cases.
                            GameObject go = Instantiate(partDust, transform);
                            go.transform.localPosition += transform.position;

                            particlesList.Add(go);

                            GameObject gowind = Instantiate(partWind, transform);
                            gowind.transform.localPosition += transform.position;

                            particlesList.Add(gowind);
                        }
						else
						{
                            // Preview places dust 10 units and wind 30 units left of the parent,
                            // both at z -20, which overrides the local placement from Instantiate.
                            // MainModule is a struct, but writes through it reach the particle
                            // system, so the dust lifetime becomes 5 s. Its rendering is limited
                            // to the inside of a sprite mask.
                            GameObject go = Instantiate(partDust, _parentTransform);
                            go.transform.position = new Vector3(_parentTransform.position.x - 10, _parentTransform.position.y, -20f);
                            var main = go.GetComponent<ParticleSystem>().main;
                            main.startLifetime = 5f;
                            go.GetComponent<ParticleSystemRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

                            particlesList.Add(go);

                            GameObject gowind = Instantiate(partWind, _parentTransform);
                            gowind.transform.position = new Vector3(_parentTransform.position.x - 30, _parentTransform.position.y, -20f);

                            particlesList.Add(gowind);
                        }
						break;
					case 6:
						// Jungle and mist each have a separate preview prefab, which keeps its own
						// local position under the parent.
						if (!isNewWorld)
						{
                            GameObject go = Instantiate(partJungle, transform);
                            go.transform.localPosition += transform.position;

                            particlesList.Add(go);
                        }
						else
						{
                            GameObject go = Instantiate(partJungleNewHome, _parentTransform);

                            particlesList.Add(go);
                        }
						break;
					case 7:
						if (!isNewWorld)
						{
                            GameObject go = Instantiate(partMist, transform);
                            go.transform.localPosition += transform.position;

                            particlesList.Add(go);
                        }
						else
						{
                            GameObject go = Instantiate(partMistNewHome, _parentTransform);

                            particlesList.Add(go);
                        }
						break;
					case 8:
						if (!isNewWorld)
						{
							// Random.Range(0, 2) yields 0 or 1, so exactly one branch runs. Each
							// jellyfish starts at x -50 or 50 at a random height and is sent to
							// the opposite side at x 60 or -60. For example, n = 0 gives a start
							// of (-50, 12) and a target of (60, -33).
							for (int i = 0; i < jellyCount; i++)
							{
								GameObject go = Instantiate(partJelly, transform);
                                Vector2 target = Vector2.zero;
                                int n = UnityEngine.Random.Range(0, 2);
                                if (n == 0)
                                {
                                    go.transform.position = new Vector2(-50, UnityEngine.Random.Range(-70, 70));
                                    target = new Vector2(60, UnityEngine.Random.Range(-70, 70));
                                }
                                if (n == 1)
                                {
                                    go.transform.position = new Vector2(50, UnityEngine.Random.Range(-70, 70));
                                    target = new Vector2(-60, UnityEngine.Random.Range(-70, 70));
                                }

                                go.GetComponent<SwimSim>().targetPosition = target;
                                go.GetComponent<SwimSim>().StartAnim();

                                particlesList.Add(go);
                            }
                        }
						else
						{
                            // Preview jellies use local coordinates under the saved parent, a
                            // narrower band of x ±40 and y from -20 to 19, and a fixed count of
                            // three.
                            parentTransformJelly = _parentTransform;

                            for (int i = 0; i < 3; i++)
                            {
                                GameObject go = Instantiate(partJellyNewHome, parentTransformJelly);
                                Vector2 target = Vector2.zero;
                                int n = UnityEngine.Random.Range(0, 2);
                                if (n == 0)
                                {
                                    go.transform.localPosition = new Vector2(-40, UnityEngine.Random.Range(-20, 20));
                                    target = new Vector2(40, UnityEngine.Random.Range(-20, 20));
                                }
                                if (n == 1)
                                {
                                    go.transform.localPosition = new Vector2(40, UnityEngine.Random.Range(-20, 20));
                                    target = new Vector2(-40, UnityEngine.Random.Range(-20, 20));
                                }

                                go.GetComponent<SwimSim>().targetPosition = target;
                                go.GetComponent<SwimSim>().StartAnim();

                                particlesList.Add(go);
                            }
                        }
						break;
					case 9:
                        // Created at the end of the frame by a coroutine, as are arts 16 and 21.
                        StartCoroutine(CreateParticleAlgeriaHills());
						break;
					case 10:
                        GameObject goastronomyNight = Instantiate(partAstronomyNight, transform);
                        goastronomyNight.transform.localPosition += transform.position;

                        particlesList.Add(goastronomyNight);
                        break;
					case 11:
                        GameObject gosmokingGrass = Instantiate(partSmokingGrass, transform);
                        gosmokingGrass.transform.localPosition += transform.position;

                        particlesList.Add(gosmokingGrass);
                        break;
					case 12:
                        GameObject gotornado = Instantiate(partTornado, transform);
                        gotornado.transform.localPosition += transform.position;

                        particlesList.Add(gotornado);
                        break;
					case 13:
                        GameObject gopeach = Instantiate(partPeach, transform);
                        gopeach.transform.localPosition += transform.position;
                        // Fractal is started with the generator's transform rather than its own.
                        gopeach.GetComponent<Fractal>().StartFractal(transform);

                        particlesList.Add(gopeach);
                        break;
					case 14:
                        GameObject goice = Instantiate(partIce, transform);
                        goice.transform.localPosition += transform.position;

                        particlesList.Add(goice);
                        break;
					case 15:
						GameObject gobird = Instantiate(partBird, transform);
						gobird.transform.localPosition += transform.position;
						// The prefab's first two children carry BirdFlying. Both get the same
						// center and target so they move as a pair: the center lies left of the
						// origin, and the target x is 60 to 64 with y from 20 to 49.
						BirdFlying left = gobird.transform.GetChild(0).gameObject.GetComponent<BirdFlying>();
						BirdFlying right = gobird.transform.GetChild(1).gameObject.GetComponent<BirdFlying>();

						Vector2 center = new Vector2(UnityEngine.Random.Range(-30, -40), UnityEngine.Random.Range(15, 30));
						Vector2 birdTarget = new Vector2(UnityEngine.Random.Range(60, 65), UnityEngine.Random.Range(20, 50));

						particlesList.Add(gobird);
						left.center = right.center = center;
						left.target = right.target = birdTarget;

						particlesList.Add(gobird);
						break;
					case 16:
                        StartCoroutine(CreateParticleWaves());
                        break;
					case 17:
						// Picks one of four layouts of 1, 2, 4 or 7 groups. More groups get
						// tighter vertical spacing and a smaller StartDancing value: 10; then 6 or
						// 7; then 4 or 5; then a float from 1.5 to 2.5, since the first three use
						// the int overload.
						int ballsSelector = UnityEngine.Random.Range(0, 4);
						switch (ballsSelector)
						{
							case 0:
                                GameObject goballs = Instantiate(partBalls);
                                goballs.transform.position = new Vector2(UnityEngine.Random.Range(-25, 25), UnityEngine.Random.Range(-35, 35));
                                goballs.transform.parent = transform;
                                goballs.GetComponent<DancingBalls>().StartDancing(10);
                                particlesList.Add(goballs);
                                break;
							case 1:
								for (int i = 0; i < 2; i++)
								{
									GameObject go = Instantiate(partBalls);
									// Rows are 40 apart: the second group's y is -40 to -21 plus
									// 40, which gives 0 to 19.
									go.transform.position = new Vector2(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-40, -20) + 40 * i);
									go.transform.parent = transform;
									go.GetComponent<DancingBalls>().StartDancing(UnityEngine.Random.Range(6, 8));

                                    particlesList.Add(go);
                                }
								break;
							case 2:
								for (int i = 0; i < 4; i++)
								{
									GameObject go = Instantiate(partBalls);
									go.transform.position = new Vector2(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-40, -30) + 30 * i);
									go.transform.parent = transform;
									go.GetComponent<DancingBalls>().StartDancing(UnityEngine.Random.Range(4, 6));

                                    particlesList.Add(go);
                                }
								break;
							case 3:
								for (int i = 0; i < 7; i++)
								{
									GameObject go = Instantiate(partBalls);
									// Rows are 15 apart: group i sits at a base y of -50 to -41
									// plus 15·i, so group 6 lies between 40 and 49.
									go.transform.position = new Vector2(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-50, -40) + 15 * i);
									go.transform.parent = transform;
									go.GetComponent<DancingBalls>().StartDancing(UnityEngine.Random.Range(1.5f, 2.5f));

                                    particlesList.Add(go);
                                }
								break;
						}
						break;
					case 18:
						// Ten partNazona1 objects along y = -70. The first five sit at x -33, -19,
						// -3, 13 and 27 with scaler 5, 6, 7, 6 and 5. The second five sit at -26,
						// -11, 5, 20 and 33 with the same scaler pattern and also get time set to
						// 1. All ten use line widths tapering from 6 to 2.4.
						for (int i = 0; i < 10; i++)
						{
							GameObject go = Instantiate(partNazona1, transform);
							if (i == 0)
							{
								go.GetComponent<Nazona1>().center = new Vector2(-33, -70);
								go.GetComponent<Nazona1>().scaler = 5;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 1)
							{
								go.GetComponent<Nazona1>().center = new Vector2(-19, -70);
								go.GetComponent<Nazona1>().scaler = 6;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 2)
							{
								go.GetComponent<Nazona1>().center = new Vector2(-3, -70);
								go.GetComponent<Nazona1>().scaler = 7;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 3)
							{
								go.GetComponent<Nazona1>().center = new Vector2(13, -70);
								go.GetComponent<Nazona1>().scaler = 6;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 4)
							{
								go.GetComponent<Nazona1>().center = new Vector2(27, -70);
								go.GetComponent<Nazona1>().scaler = 5;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 5)
							{
								go.GetComponent<Nazona1>().center = new Vector2(-26, -70);
								go.GetComponent<Nazona1>().scaler = 5;
								go.GetComponent<Nazona1>().time = 1;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 6)
							{
								go.GetComponent<Nazona1>().center = new Vector2(-11, -70);
								go.GetComponent<Nazona1>().scaler = 6;
								go.GetComponent<Nazona1>().time = 1;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 7)
							{
								go.GetComponent<Nazona1>().center = new Vector2(5, -70);
								go.GetComponent<Nazona1>().scaler = 7;
								go.GetComponent<Nazona1>().time = 1;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 8)
							{
								go.GetComponent<Nazona1>().center = new Vector2(20, -70);
								go.GetComponent<Nazona1>().scaler = 6;
								go.GetComponent<Nazona1>().time = 1;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}
							if (i == 9)
							{
								go.GetComponent<Nazona1>().center = new Vector2(33, -70);
								go.GetComponent<Nazona1>().scaler = 5;
								go.GetComponent<Nazona1>().time = 1;
								go.GetComponent<LineRenderer>().startWidth = 6;
								go.GetComponent<LineRenderer>().endWidth = 2.4f;
							}

							particlesList.Add(go);
                        }

						// A single partNazona2 sits exactly at the generator's origin.
						GameObject gonazona2 = Instantiate(partNazona2, transform);
						gonazona2.transform.localPosition = Vector3.zero;

                        particlesList.Add(gonazona2);
						break;
					case 19:
						GameObject gopapel = Instantiate(partPapel, transform);
                        // Only x and z are zeroed, so the prefab's own height under the generator
                        // is kept.
                        gopapel.transform.localPosition = new Vector3(0, gopapel.transform.localPosition.y, 0);

                        particlesList.Add(gopapel);
						break;
					case 20:
						GameObject goautumn = Instantiate(partAutumn, transform);
						goautumn.transform.localPosition = Vector3.zero;

                        particlesList.Add(goautumn);
						break;
					case 21:
                        StartCoroutine(CreateParticleGeo());
						break;
					case 22:
						GameObject gograin = Instantiate(partGrain, transform);
						gograin.transform.localPosition = Vector3.zero;

                        particlesList.Add(gograin);
						break;
					case 23:
						GameObject gostraw = Instantiate(partStraw, transform);
						gostraw.transform.localPosition = Vector3.zero;

                        particlesList.Add(gostraw);
						break;
					case 24:
						GameObject goeclipse = Instantiate(partEclipse, transform);
						goeclipse.transform.localPosition = Vector3.zero;

                        particlesList.Add(goeclipse);
						break;
				}
			}
			catch (Exception e)
			{
                // An exception ends the rest of this call's spawning. Objects already added to
                // particlesList stay until the next full-mode call destroys them.
                errorController.SubmitError("GPG100:" + e.Message, false);
            }
		}

		/// <summary>
		/// Creates one partObject4 sprite at the end of the current frame, under the generator in
		/// full mode or under the saved orange-river parent in preview. Because the body runs after
		/// the yield, exceptions here are outside ChangeArt's try block. An index other than 0 to 2
		/// leaves the prefab's own placement.
		/// </summary>
		IEnumerator CreateParticleWOrangeRiver(int i)
		{
            yield return new WaitForEndOfFrame();

            GameObject go;

            if (!isNewWorld)
            {
                go = Instantiate(partObject4, transform);
            }
            else
            {
                go = Instantiate(partObject4, parentTransformOrangeRiver);
            }
            switch (i)
			{
				case 0:
					go.transform.localPosition = new Vector2(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-40, -30));
					break;
				case 1:
					go.transform.localPosition = new Vector2(UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-10, 10));
					break;
				case 2:
					go.transform.localPosition = new Vector2(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(30, 40));
					break;
			}

            // The int overload makes scale a whole number from 10 to 14. The tint is black with 5
            // to 10 percent alpha.
            float scale = UnityEngine.Random.Range(10, 15);
			go.transform.localScale = new Vector3(scale, scale, 1f);
			go.GetComponent<WavySprite>().tint = new Color(0f, 0f, 0f, UnityEngine.Random.Range(0.05f, 0.1f));

            particlesList.Add(go);
        }

		IEnumerator CreateParticleWAurora(int i)
		{
            yield return new WaitForEndOfFrame();

            GameObject go = Instantiate(partObjectAurora, transform);
			// Index 0 goes to the lower band (y -85 to -46), and any other index to the upper band
			// (y 0 to 44). x runs from -35 to 34, these are world positions, and z is 0.
			if (i == 0)
				go.transform.position = new Vector3(UnityEngine.Random.Range(-35, 35), UnityEngine.Random.Range(-85, -45));
			else
				go.transform.position = new Vector3(UnityEngine.Random.Range(-35, 35), UnityEngine.Random.Range(0, 45));
			// Float overload, so the wave frequency can be any value from 2 to 4.
			go.GetComponent<WavySprite>().waveFrequency = UnityEngine.Random.Range(2f, 4f);

            particlesList.Add(go);
        }

		IEnumerator CreateParticleWAuroraSingle(Transform parentTransform)
		{
            yield return new WaitForEndOfFrame();

            // The preview aurora keeps the prefab's own local placement under the given parent.
            GameObject go = Instantiate(partObjectAuroraNewHome, parentTransform);
            
			particlesList.Add(go);
        }

		IEnumerator CreateParticleWaves()
		{
            yield return new WaitForEndOfFrame();

            // The wave is offset by the generator position like the direct cases, while
            // CreateParticleGeo places its object exactly at the generator's origin.
            GameObject go = Instantiate(partWave, transform);
            go.transform.localPosition += transform.position;

            particlesList.Add(go);
        }

        IEnumerator CreateParticleAlgeriaHills()
        {
            yield return new WaitForEndOfFrame();

            GameObject go = Instantiate(partAlgeriaHills, transform);
            go.transform.localPosition += transform.position;

            particlesList.Add(go);
        }

        IEnumerator CreateParticleGeo()
        {
            yield return new WaitForEndOfFrame();

            GameObject go = Instantiate(partGeo, transform);
            go.transform.localPosition = Vector3.zero;

            particlesList.Add(go);
        }
        
        /// <summary>
        /// Runs the per-frame timers. In full mode only arts 3, 8, 15, 16 and 17 have ongoing work.
        /// In preview mode, rain and jellyfish respawns run by art-number threshold, so a higher
        /// art keeps the lower effects going as long as their parents were saved.
        /// </summary>
        void Update()
		{
            try
            {
                if (!isNewWorld)
                {
                    switch (artSelector)
                    {
                        case 3:
                            // Adds another partObject3 each time more than 20 s have passed.
                            // Earlier ones are not removed, so they build up in particlesList
                            // until the next full-mode ChangeArt.
                            part4Time += Time.deltaTime;
                            if (part4Time > 20)
                            {
                                GameObject go = Instantiate(partObject3, transform);
                                go.transform.localPosition += transform.position;
                                part4Time = 0;

                                particlesList.Add(go);
                            }
                            break;
                        case 8:
                            // Every 15 s, a new wave of jellyCount jellyfish repeats the spawn
                            // pattern used in ChangeArt.
                            jellyTime += Time.deltaTime;
                            if (jellyTime > 15)
                            {
                                jellyTime = 0;

                                for (int i = 0; i < jellyCount; i++)
                                {
                                    GameObject go = Instantiate(partJelly, transform);
                                    Vector2 target = Vector2.zero;
                                    int n = UnityEngine.Random.Range(0, 2);
                                    if (n == 0)
                                    {
                                        go.transform.position = new Vector2(-50, UnityEngine.Random.Range(-70, 70));
                                        target = new Vector2(60, UnityEngine.Random.Range(-70, 70));
                                    }
                                    if (n == 1)
                                    {
                                        go.transform.position = new Vector2(50, UnityEngine.Random.Range(-70, 70));
                                        target = new Vector2(-60, UnityEngine.Random.Range(-70, 70));
                                    }

                                    go.GetComponent<SwimSim>().targetPosition = target;
                                    go.GetComponent<SwimSim>().StartAnim();

                                    particlesList.Add(go);
                                }
                            }
                            break;
                        case 15:
                            // Spawns a bird pair when the wait is exceeded, then redraws the wait.
                            // Unlike ChangeArt's case 15, this pair is not offset by the generator
                            // position.
                            birdTime += Time.deltaTime;
                            if (birdTime > birdMaxTime)
                            {
                                birdTime = 0;
                                birdMaxTime = UnityEngine.Random.Range(7, 40);

                                GameObject go = Instantiate(partBird, transform);
                                left = go.transform.GetChild(0).gameObject.GetComponent<BirdFlying>();
                                right = go.transform.GetChild(1).gameObject.GetComponent<BirdFlying>();

                                left.center = right.center = new Vector2(UnityEngine.Random.Range(-30, -40), UnityEngine.Random.Range(15, 30));
								left.target = right.target = new Vector2(UnityEngine.Random.Range(60, 65), UnityEngine.Random.Range(20, 50));

								particlesList.Add(go);
                            }
                            break;
                        case 16:
                            fishTime += Time.deltaTime;
                            if (fishTime > fishMaxTime)
                            {
                                fishTime = 0;
                                fishMaxTime = UnityEngine.Random.Range(10, 20);

                                GameObject go = Instantiate(partFish, transform);
                                // The first offset is replaced right after by a world position on
                                // one of three rows: y -45 at z 0, y -25 at z 1, or y 0 at z 2,
                                // with x from -28 to -16. maxParticles is then 2 to 5.
                                go.transform.localPosition += transform.position;
                                int fishRow = UnityEngine.Random.Range(0, 3);
                                switch (fishRow)
								{
									case 0:
										go.transform.position = new Vector3(UnityEngine.Random.Range(-28, -15), -45f, 0f);
										break;
									case 1:
										go.transform.position = new Vector3(UnityEngine.Random.Range(-28, -15), -25f, 1f);
										break;
									case 2:
										go.transform.position = new Vector3(UnityEngine.Random.Range(-28, -15), 0f, 2f);
										break;
								}
								var main = go.GetComponent<ParticleSystem>().main;
								main.maxParticles = UnityEngine.Random.Range(2, 6);

								particlesList.Add(go);
							}
                            break;
                        case 17:
                            // A new ball layout is made only when the generator has no children at
                            // all, once every earlier group is destroyed or re-parented. Any other
                            // object under the generator holds it back. The layouts repeat those
                            // in ChangeArt.
                            if (transform.childCount == 0)
                            {
                                int ballsSelector = UnityEngine.Random.Range(0, 4);
                                switch (ballsSelector)
                                {
                                    case 0:
                                        GameObject go = Instantiate(partBalls);
                                        go.transform.position = new Vector2(UnityEngine.Random.Range(-25, 25), UnityEngine.Random.Range(-35, 35));
                                        go.transform.parent = transform;
                                        go.GetComponent<DancingBalls>().StartDancing(10);

                                        particlesList.Add(go);
                                        break;
                                    case 1:
                                        for (int i = 0; i < 2; i++)
                                        {
                                            GameObject goballs = Instantiate(partBalls);
                                            goballs.transform.position = new Vector2(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-40, -20) + 40 * i);
                                            goballs.transform.parent = transform;
                                            goballs.GetComponent<DancingBalls>().StartDancing(UnityEngine.Random.Range(6, 8));

                                            particlesList.Add(goballs);
                                        }
                                        break;
                                    case 2:
                                        for (int i = 0; i < 4; i++)
                                        {
                                            GameObject goballs = Instantiate(partBalls);
                                            goballs.transform.position = new Vector2(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-40, -30) + 30 * i);
                                            goballs.transform.parent = transform;
                                            goballs.GetComponent<DancingBalls>().StartDancing(UnityEngine.Random.Range(4, 6));

                                            particlesList.Add(goballs);
                                        }
                                        break;
                                    case 3:
                                        for (int i = 0; i < 7; i++)
                                        {
                                            GameObject goballs = Instantiate(partBalls);
                                            goballs.transform.position = new Vector2(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-50, -40) + 15 * i);
                                            goballs.transform.parent = transform;
                                            goballs.GetComponent<DancingBalls>().StartDancing(UnityEngine.Random.Range(1.5f, 2.5f));

                                            particlesList.Add(goballs);
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
				else
				{
					// In the new-home preview, arts 2 and above share the rain cycle. Its parent
					// is the transform saved when art 2 was chosen; until then there is no rain.
					if(artSelector >= 2 && parentTransformSmilingPond != null)
					{
                        // With the preview lengths of idle 1, normal 4 and hard 2, the phases run
                        // as follows: idle below 1 s, normal from 1 to 5, hard from 5 to 7, normal
                        // again from 7 to 11, then a reset. The idle branch only moves the flags
                        // back after the last normal phase and spawns nothing.
                        part3Time += Time.deltaTime;
                        if (part3Time < part3IdleTime)
                        {
                            if (rainNormalTime)
                            {
                                rainNormalTime = false;
                                rainIdleTime = true;
                            }
                        }
                        else if (part3Time < part3IdleTime + part3NormalRainTime)
                        {
                            // Fires once per cycle, on the first frame in the normal window while
                            // the idle flag is still set.
                            if (rainIdleTime)
                            {
                                rainIdleTime = false;
                                rainNormalTime = true;

                                for (int i = 0; i < part3NormalRainCount; i++)
                                {
                                    GameObject go;

                                    // Pooled drops are reused before new ones are made. A reused
                                    // drop is taken out of particlesList so the Add below does not
                                    // list it twice.
                                    if (rainListDeactive.Count > 0)
                                    {
                                        go = rainListDeactive[0];
                                        go.SetActive(true);
                                        rainListDeactive.RemoveAt(0);
                                        particlesList.Remove(go);
                                    }
                                    else
                                    {
                                        go = Instantiate(partObject2, parentTransformSmilingPond);
                                    }

                                    // The parent's world position is added to the local position,
                                    // whether the drop is new or reused.
                                    go.transform.localPosition += parentTransformSmilingPond.position;
                                    go.GetComponent<ParticleSmilingPond>().StartFromGenerator(this, isNewWorld);

                                    particlesList.Add(go);
                                }
                            }
                        }
                        else if (part3Time < part3IdleTime + part3NormalRainTime + part3HardRainTime)
                        {
                            // The hard batch fires only after the normal flag was set. If a frame
                            // jumps from idle straight past the normal window, no hard or second
                            // normal batch occurs in that cycle.
                            if (rainNormalTime)
                            {
                                rainNormalTime = false;
                                rainHardTime = true;

                                for (int i = 0; i < part3HardRainCount; i++)
                                {
                                    GameObject go;

                                    if (rainListDeactive.Count > 0)
                                    {
                                        go = rainListDeactive[0];
                                        go.SetActive(true);
                                        rainListDeactive.RemoveAt(0);
                                        particlesList.Remove(go);
                                    }
                                    else
                                    {
                                        go = Instantiate(partObject2, parentTransformSmilingPond);
                                    }

                                    go.transform.localPosition += parentTransformSmilingPond.position;
                                    go.GetComponent<ParticleSmilingPond>().StartFromGenerator(this, isNewWorld);

                                    particlesList.Add(go);
                                }
                            }
                        }
                        else if (part3Time < part3IdleTime + part3NormalRainTime*2 + part3HardRainTime)
                        {
                            // The second normal batch fires only after the hard flag was set. It
                            // leaves rainNormalTime set, so the next idle phase can switch back to
                            // idle.
                            if (rainHardTime)
                            {
                                rainNormalTime = true;
                                rainHardTime = false;

                                for (int i = 0; i < part3NormalRainCount; i++)
                                {
                                    GameObject go;

                                    if (rainListDeactive.Count > 0)
                                    {
                                        go = rainListDeactive[0];
                                        go.SetActive(true);
                                        rainListDeactive.RemoveAt(0);
                                        particlesList.Remove(go);
                                    }
                                    else
                                    {
                                        go = Instantiate(partObject2, parentTransformSmilingPond);
                                    }

                                    go.transform.localPosition += parentTransformSmilingPond.position;
                                    go.GetComponent<ParticleSmilingPond>().StartFromGenerator(this, isNewWorld);

                                    particlesList.Add(go);
                                }
                            }
                        }
                        else
                        {
                            // At cycle end the timer restarts and idle grows to 7 s. With the
                            // preview values, later cycles spawn at 7, 11 and 13 s and reset at 17
                            // s.
                            part3Time = 0;
                            part3IdleTime = 7;
                        }
					}
                    // Preview jellyfish respawn every 10 seconds, three at a time, inside the
                    // jelly parent saved in ChangeArt once art 8 was chosen.
                    if (artSelector >= 8 && parentTransformJelly != null)
                    {
                        jellyTime += Time.deltaTime;
                        if (jellyTime > 10)
                        {
                            jellyTime = 0;

                            for (int i = 0; i < 3; i++)
                            {
                                // Same placement as the preview jellies created in ChangeArt.
                                GameObject go = Instantiate(partJellyNewHome, parentTransformJelly);
                                Vector2 target = Vector2.zero;
                                int n = UnityEngine.Random.Range(0, 2);
                                if (n == 0)
                                {
                                    go.transform.localPosition = new Vector2(-40, UnityEngine.Random.Range(-20, 20));
                                    target = new Vector2(40, UnityEngine.Random.Range(-20, 20));
                                }
                                if (n == 1)
                                {
                                    go.transform.localPosition = new Vector2(40, UnityEngine.Random.Range(-20, 20));
                                    target = new Vector2(-40, UnityEngine.Random.Range(-20, 20));
                                }

                                go.GetComponent<SwimSim>().targetPosition = target;
                                go.GetComponent<SwimSim>().StartAnim();

                                particlesList.Add(go);
                            }
                        }
                    }
                }
            }
			catch (Exception e)
			{
                // The exception is reported and swallowed, so Update keeps running on later
                // frames, and timers advanced before the throw keep their new values.
                errorController.SubmitError("GPG101:" + e.Message, false);
            }
		}
	}
}
