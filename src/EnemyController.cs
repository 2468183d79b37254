using UnityEngine;
using System;

/// <summary>
/// Spider movement state machine: walks along cube bands, turns at walls, jumps gaps, climbs out at
/// the box edges, and falls or idles once marked stuck.
/// </summary>
[Serializable]
public class EnemyController : MonoBehaviour
{
    public int score;								// Puntos por eliminar a esta araña en caso de que el juego lo requiera

    public Vector3 direction;						// Direccion al que la araña se dirige
    public float speed;								// Velocidad de la araña
    public float bellowRayLength;					// Largo del rayo hacia abajo de la araña
    public float frontRayLength;					// Largo del rayo hacia el frente de la araña
    public float jumpFactor;						// Que tanto se mueve hacia los lados cuando salta
    public float maxJumpHeight;						// Maxima altura a la que puede llegar el salto
    public bool isMoving;							// Si esta moviendose sobre el cubo
    public float rotSpeed;							// Que tan rapido gira, sirve para wrap around
    public float idleAnimationSpeed;				// Velocidad con la que reproduce Idle
    public float jumpAnimationSpeed;				// Velocidad a la que reprodece la animacion de salto
    public float walkAnimationSpeed;				// Velocidad a la que reproduce la animacion de caminata
    public bool isStuck;							// Arana agarrada por ranas
    public float idleWaitTime;						// Tiempo de espera antes de reproducir una animacion de idle
    public float walkPitch;							// Que tan rapido se reproduce el audio de la caminata
    public bool isActive;

    private bool isJumping;							// Si esta saltando
	private Vector3 originDirection;				// Direccion original al momento de inicializar la araña
    private bool isRotating;						// Si esta rotando
    private bool isLeft;							// Si va girando hacia algun lado con su rotacion en y
    private float idleTimer;						// Guardar el tiempo por el cual estuvo sin hacer nada
    private float idleOffsetTime;					// Guardar informacion de Time.time a la hora de hacer una animacion de idle
    private float changeDirTime;					// Guarda el tiempo para cambiar de ultima vez una dirección aleatoria
    private float currHeight;						// Altura de la araña a la hora de caer o saltar
    private float fallSpeed;						// Velocidad de caida, incrementa mientras cae
    private bool isFalling;							// Si esta callendo
    private bool isClimbing;						// Si esta trepando hacia arriba
    private bool isEndLevel;						// Si ya llegó al borde de la caja que lo delimita
    private bool isReadyToClimb;					// Si ya se encuentra lo suficiente del borde de la caja para trepar

    private EnemyAudioController soundPlayer;		// Controlador de audio del enemigo

    public virtual void Start()
	{
        soundPlayer = (EnemyAudioController)GetComponent(typeof(EnemyAudioController));		// Asignar cual es el controlador del audio de la araña
		// Adding to Vector3.zero yields a separate value, so later reversals of direction do not
		// change the direction that ResetEnemy restores.
		originDirection = Vector3.zero + direction;											// Asignar la direccion original de la araña
		SetupAnimations();																	// Inicializar componentes de animacion
        ResetEnemy();																		// Reiniciar valores por defecto de la araña
	}

    /// <summary>
    /// Walking loops and every other clip plays once; Jump on layer 1 blends over layer-0 clips
    /// instead of replacing them.
    /// </summary>
    public virtual void SetupAnimations()
    {
		// Set animations
		animation.wrapMode = WrapMode.Once;
		animation["Walking"].wrapMode = WrapMode.Loop;
		animation["Jump"].layer = 1;
		
		// Modify the speed of all the idle animations of the GO
		foreach (AnimationState state in animation)
		{
			// Any clip whose name contains "Idle" gets idleAnimationSpeed, so "Idle 1" to "Idle 3"
			// all match.
			if (state.name.IndexOf("Idle") != -1)
			{
				state.speed = idleAnimationSpeed;
			}
		}
		
		// Modify the speed of the jump animation
		animation["Jump"].speed = jumpAnimationSpeed;

		// Modify the speed of the walking animation
		animation["Walking"].speed = walkAnimationSpeed;
		
		// Stop any animation
		animation.Stop();
    }
    
    /// <summary>
    /// Puts the spider back in its spawn state; isFalling starts true, so the first frames run the
    /// stuck/falling branch only if isStuck is set, otherwise the walking branch.
    /// </summary>
    public virtual void ResetEnemy()
    {
        // Inicializar todas las variables de control de la araña
        fallSpeed = speed;
        // With identity rotation the y-turn steps below start from a known angle before they snap
        // to 90 or 270.
        transform.rotation = Quaternion.identity;
        direction = originDirection;
        isMoving = true;
        isRotating = true;
        isLeft = false;
        isStuck = false;
        isEndLevel = false;
        isClimbing = false;
        isReadyToClimb = false;
        isFalling = true;

		// Reproducir animacion de caminar y audio de caminar
		animation.CrossFade("Walking");
		soundPlayer.PlayWalkSound(walkPitch);

        // Inicializar temporizadores
        idleOffsetTime = Time.time;
        // Zero means the first reversal compares against game start, so an early wall bounce
        // within 1.2 s of start can already mark the spider as stuck.
        changeDirTime = 0;

        // Registrar cual es la banda del cubo donde spawnea la arana
        currHeight = transform.position.y;

        // Estado de activo
        isActive = true;		
    }

    /// <summary>
    /// Three branches: not falling means the end-of-level climb route, stuck means falling or
    /// idling in place, and anything else is normal band walking.
    /// </summary>
    public virtual void Update()
    {
        if (isActive && isMoving)
        {
            if (!isFalling)
            {
                // Si no está en el final del nivel después de trepar la caja, hacer las comprobaciones de movimiento para trepar la caja
                if (!isEndLevel)
                {
                    // Verificar si ya está listo para trepar la caja (a cierta distancia del extremo de la caja
                    if (!isReadyToClimb)
                        if (Mathf.Abs(transform.position.x) >= 14.5)
                            isReadyToClimb = true;

                    // Verificar hacia que lado de la caja esta yendo y si ya llego a un extremo para girar y cambiar de dirección
                    if (transform.position.x > 0)
                    {
                        // On the right side, walking left turns the spider toward the nearer edge.
                        if (direction.x < 0 && transform.position.x < 14.5)
                        {
                            direction = -direction;
                            isRotating = true;
                            isLeft = !isLeft;
                        }

                        // At the right edge it climbs once it is ready, else turns back.
                        if (direction.x > 0 && transform.position.x >= 14.5)
                        {
                            if (isReadyToClimb)
                            {
                                isClimbing = true;
                                isRotating = true;
                                isLeft = false;
                            }
                            else
                            {
                                direction = -direction;
                                isRotating = true;
                                isLeft = !isLeft;
                            }
                        }
                    }
                    else
                    {
                        // The mirror case: on the left side, walking right turns it toward the
                        // left edge.
                        if (direction.x > 0 && transform.position.x > -14.5)
                        {
                            direction = -direction;
                            isRotating = true;
                            isLeft = !isLeft;
                        }

                        // At the left edge it climbs once it is ready, else turns back.
                        if (direction.x < 0 && transform.position.x <= -14.5)
                        {
                            if (isReadyToClimb)
                            {
                                isClimbing = true;
                                isRotating = true;
                                isLeft = true;
                            }
                            else
                            {
                                direction = -direction;
                                isRotating = true;
                                isLeft = !isLeft;
                            }
                        }
                    }
                }

                // Rotar si es necesario
                if (isRotating)
                {
                    if (isClimbing)
                    {
                        Vector3 angles = transform.eulerAngles;
                        // Pitch decreases at 0.55 of the turn speed; eulerAngles.x wraps from 0
                        // down into the 270–360 range, which is what the > 270 test catches.
                        angles.x = transform.eulerAngles.x - Time.deltaTime * rotSpeed * .55f;
                        transform.eulerAngles = angles;

                        // Once it passes 270 the spider faces straight up, so direction becomes
                        // world up and the edge checks stop.
                        if (transform.eulerAngles.x > 270)
                        {
                            angles = transform.eulerAngles;
                            angles.x = 270;
                            transform.eulerAngles = angles;
                            direction = new Vector3(0, 1, 0);
                            isEndLevel = true;
                            isClimbing = false;
                            isRotating = false;
                        }
                    }
                    else if (isLeft)
                    {
                        Vector3 angles = transform.eulerAngles;
                        angles.y = transform.eulerAngles.y + Time.deltaTime * rotSpeed;
                        transform.eulerAngles = angles;
                        // Euler angles read back normalized to 0–360; adding past 360 wraps to a
                        // small value below 270, and that ends the turn, snapped at 270.
                        if (transform.eulerAngles.y < 270)
                        {
                            isRotating = false;
                            angles = transform.eulerAngles;
                            angles.y = 270;
                            transform.eulerAngles = angles;
                        }
                    }
                    else
                    {
                        Vector3 angles = transform.eulerAngles;
                        angles.y = transform.eulerAngles.y - Time.deltaTime * rotSpeed;
                        transform.eulerAngles = angles;
                        // Subtracting below 0 wraps to near 360, which is above 90, so the turn
                        // ends there and snaps to 90.
                        if (transform.eulerAngles.y > 90)
                        {
                            isRotating = false;
                            angles = transform.eulerAngles;
                            angles.y = 90;
                            transform.eulerAngles = angles;
                        }
                    }
                }

                // Movimiento de la araña
                transform.position = transform.position + transform.forward * Time.deltaTime * speed * 3;
                // z is forced to 0 each frame so the spider stays on the plane of the bands.
                Vector3 position = transform.position;
                position.z = 0;
                transform.position = position;

                // Si la araña se pasa de cierta altura después de llegar al borde de la caja se desactiva la araña para evitar bugs
                if (transform.position.y >= 30)
                {
                    // Above y = 30 the spider is switched off for good; only ResetEnemy sets
                    // isActive again.
                    isMoving = false;
                    isActive = false;
                }

				// Seguir reproduciendo la animación de caminar y su audio
				animation.CrossFade("Walking");
				soundPlayer.PlayWalkSound(walkPitch);
            }
            else if (isStuck)
            {
				// Si está por debajo del valor mínimo de la caja, asignarle el valor de la última banda explorada
				if (transform.position.y <= -24.5)
				{
					// -24.5 is the lowest band height; the spider is snapped there and goes on to
					// the not-falling update next frame.
					Vector3 position = transform.position;
					position.y = -24.5f;
					transform.position = position;
					isFalling = false;

					// Seguir reproduciendo la animación de caminar y su audio
					animation.CrossFade("Walking");
					soundPlayer.PlayWalkSound(walkPitch);
				}

				// Movimiento normal de caida hacia las bandas
				if (!Physics.Raycast(transform.position, -Vector3.up, bellowRayLength) && isFalling)
				{
					Vector3 position = transform.position;
					position.y = transform.position.y - Time.deltaTime * fallSpeed;
					transform.position = position;
					// Fall speed grows by 10 units per second each second, starting from speed
					// after a reset.
					fallSpeed += Time.deltaTime * 10;
					// Stops the jump pose halfway through, so the spider does not finish its
					// landing clip while still in the air.
					if (animation["Jump"].time >= animation["Jump"].length * .5)
						animation.Stop();
				}
				else if (transform.position.y > 0)
				{
					// The remainder after dividing by 60 keeps the idle timer in 0–60 s, so very
					// long waits still retrigger an idle.
					idleTimer = Time.time - idleOffsetTime;
					// Reproducción de una animación de idle aleatoria
					if (idleTimer % 60 > idleWaitTime)
					{
						idleOffsetTime = Time.time;
						// The upper bound of Range(int, int) is exclusive, so e is 1, 2 or 3.
						int e = UnityEngine.Random.Range(1, 4);
						animation.CrossFade("Idle " + e);
					}
				}
				// Si está por debajo de las bandas del cubo, seguir cayendo
				else
				{
					Vector3 position = transform.position;
					position.y = transform.position.y - Time.deltaTime * fallSpeed;
					transform.position = position;
					fallSpeed += Time.deltaTime * 10;
				}
            }
            else
            {
                // Verificar si va a chocar con un muro
                if (Physics.Raycast(transform.position, direction, frontRayLength))
                {
                    // A wall within frontRayLength along the walking direction reverses the spider
                    // and starts a 180° turn.
                    direction = -direction;
                    isRotating = true;
                    isLeft = !isLeft;
                }

                // Verificar si no existe ningun cubo debajo cuando está saltando de una banda a otra
                if (!Physics.Raycast(transform.position, -Vector3.up, bellowRayLength))
                {
                    isJumping = true;
					/////// PlaySound de salto 
					soundPlayer.PlayFallSound();					
                    
					// Reproducción de la animación de salto
                    animation.CrossFade("Jump");
                }

                // Rotar si es necesario
                if (isRotating)
                {
                    if (isLeft)
                    {
                        Vector3 angles = transform.eulerAngles;
                        angles.y = transform.eulerAngles.y + Time.deltaTime * rotSpeed;
                        transform.eulerAngles = angles;
                        if (transform.eulerAngles.y < 270)
                        {
                            isRotating = false;
                            angles = transform.eulerAngles;
                            angles.y = 270;
                            transform.eulerAngles = angles;
                        }
                    }
                    else
                    {
                        Vector3 angles = transform.eulerAngles;
                        angles.y = transform.eulerAngles.y - Time.deltaTime * rotSpeed;
                        transform.eulerAngles = angles;
                        if (transform.eulerAngles.y > 90)
                        {
                            isRotating = false;
                            angles = transform.eulerAngles;
                            angles.y = 90;
                            transform.eulerAngles = angles;
                        }
                    }
                }
                // Moviminiento hacia las bandas del cubo de forma normal
                else
                {
                    // Velocidad normal de movimiento dependiendo de si está saltando o no
                    if (!isJumping)
                    {
                        // Probes one unit ahead; ground there means a plain step.
                        if (Physics.Raycast(transform.position + direction, -Vector3.up, bellowRayLength))
                            transform.position = transform.position + direction * Time.deltaTime * speed;
                        else
                        {
                            // Ground four units ahead and one unit behind means this is a gap that
                            // can be jumped; anything else is treated as an edge to turn back
                            // from.
                            if (Physics.Raycast(transform.position + direction * 4, -Vector3.up, bellowRayLength) && Physics.Raycast(transform.position - direction, -Vector3.up, bellowRayLength))
                            {
                                isJumping = true;
								/////// PlaySound de salto 
								soundPlayer.PlayFallSound();								

                                // Reproducción de la animación de salto
                                animation.CrossFade("Jump");
                            }
                            else
                            {
                                direction = -direction;
                                isRotating = true;
                                isLeft = !isLeft;

                                // Si está intentando cambiar de dirección muchas veces muy rápido es porque se rebotó y quedó traveseando, por ende quedó atorado
                                if ((Time.time - changeDirTime) % 60 < 1.2f)
                                    isStuck = true;
                                else
                                    changeDirTime = Time.time;
                            }
                        }
                    }
                    else
                    {
                        // Si está saltando debajo del cubo el siguiente destino, saltar más alto
                        if (!Physics.Raycast(transform.position + direction, -Vector3.up, bellowRayLength * 4))
                        {
                            // No permitir que se salga de la altura máxima
                            if (transform.position.y - currHeight <= maxJumpHeight)
                            {
                                // Climbs at jumpFactor times the forward rate; it stops rising
                                // once it is maxJumpHeight above currHeight, but does not move
                                // forward then either.
                                transform.position = transform.position + (direction + Vector3.up * jumpFactor) * Time.deltaTime * speed;

                                // Si suavemente llega a la altura máxima y se queda estancado, marcarlo como atorado para evitar BUGs
                                if (!Physics.Raycast(transform.position, -Vector3.up, bellowRayLength * 20) && !Physics.Raycast(transform.position + direction * 4, -Vector3.up, bellowRayLength * 20) && !Physics.Raycast(transform.position - direction * 4, -Vector3.up, bellowRayLength * 20))
                                {
                                    // Nothing below within twenty ray lengths here or four units
                                    // either side: z -10 pulls it off the band plane and it drops
                                    // as stuck.
                                    Vector3 position = transform.position;
                                    position.z = -10;
                                    transform.position = position;
                                    isStuck = true;
                                    animation.Stop();									
									/////// PlaySound de salto 
									soundPlayer.PlayFallSound();
									
                                    // Reproducción de la animación de salto
                                    animation.CrossFade("Jump");
                                }
                            }
                        }
                        // Si está saltando, debajo del cubo y cerca de una de las bandas del mismo, saltar más bajo
                        else
                        {
                            // Ground lies within four ray lengths ahead, so it descends along that
                            // slope until the short ray reaches ground again.
                            transform.position = transform.position + (direction - Vector3.up * jumpFactor) * Time.deltaTime * speed;

                            // Si no está en el aire, acomodarlo y dejar de saltar
                            isJumping = !Physics.Raycast(transform.position, -Vector3.up, bellowRayLength);
                            if (!isJumping)
							{
								// Seguir reproduciendo la animación de caminar y su audio
								animation.CrossFade("Walking");
								soundPlayer.PlayWalkSound(walkPitch);
							}
                        }
                    }
                }
            }
        }
    }
}
