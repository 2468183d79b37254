using UnityEngine;
using System;

/// <summary>
/// Drives frog animations in three modes: the starting frog follows player input, clone frogs bite
/// as the spider comes close, and the chomp model plays its eating clip.
/// </summary>
[Serializable]
public class FrogAnimController : MonoBehaviour
{
    public float distanceToEat;						// Distancia máxima para detonar la animacion de comer
	public float animationSpeed;					// Velocidad de las animaciones
    public bool isChomp;							// Si es el modelo que se forma una vez se come una araña
    public bool isStartingFrog;						// Si es la rana que se instancia al comenzar el juego
    public float locScale;							// Escala a la que se está manejando la rana (Usad para modifificarle la escala sin usar el transform.localScale)

    /// <summary>
    /// Found by the exact name "Spider(Clone)", so it is only found if that spider already exists
    /// when Start runs.
    /// </summary>
    private GameObject enemy;						// Objeto que controla la posición de la araña (SET)
    private Vector3 innerDistance;					// Distancia entre la rana y la araña (SET)
    private bool isToChomp;							// Si está lista para morder
    private float invertDistance;					// La misma de distanceToEat pero invertida { pow(-1) }
    private bool isForward;							// Si está moviéndose hacia adelante
    private bool isBackwards;						// Si está moviéndose hacia atrás
    private bool isBalanceStop;						// Si se le detuvo la animación es de Balanceo
    private bool isJumping;							// Si esta saltando

    private BallAudioController ballSound;			// Controlador del audio del cubo

    public virtual void Start()
    {
        // Desactivar movimiento de forma boleana
        isForward = false;
        isBackwards = false;
        isBalanceStop = false;
        isJumping = false;
        
		// Si es la rana de inicio
		if (isStartingFrog)
		{
			// Modificar atributos de las animaciones de esta rana
			animation["Balanceo"].wrapMode = WrapMode.Loop;
			animation["Balanceo"].speed = animationSpeed;
			
			animation["Idle"].wrapMode = WrapMode.Loop;
			animation["Idle"].speed = animationSpeed;
			
			animation["Salto"].wrapMode = WrapMode.Clamp;
			animation["Salto"].speed = animationSpeed;
			enemy = GameObject.Find("Spider(Clone)");
			
			// Obtener acceso al controlador de audio del cubo
			ballSound = (BallAudioController)transform.parent.gameObject.GetComponent(typeof(BallAudioController));
		}
		// Si no es la rana que recibe el premio
		else if (!isChomp)
		{
			// Calcular la inversa de la distancia. Evita hacer divisiones entre 0
        	invertDistance = 1 / distanceToEat;
			
			// Detener la animación de comer
			isToChomp = false;
			
			// Modificar atributos de las animaciones de esta rana
			animation["Bite"].wrapMode = WrapMode.Loop;
			// Speed 0 freezes Bite so that Update scrubs it by distance; the time += deltaTime
			// below is then overwritten by normalizedTime.
			animation["Bite"].speed = 0;
			
			animation["Idle"].wrapMode = WrapMode.Loop;
			animation["Idle"].speed = animationSpeed;
			enemy = GameObject.Find("Spider(Clone)");
		}
		// Si es la rana que recibe el premio
		else
		{
			// Modificar atributos de las animaciones de esta rana
			animation["Chomp"].wrapMode = WrapMode.Clamp;
			animation["Chomp"].speed = animationSpeed;
		}
		
		// Deterner cualquier animación
		animation.Stop();
    }
    
    /// <summary>
    /// Runs after Update and animation, so locScale wins over any scale the clips key on clone
    /// frogs.
    /// </summary>
    public virtual void LateUpdate()
    {
        // Ajustar la escala de acuerdo a la de la araña despues de que el código haya sido actualizado
        if (!isChomp && !isStartingFrog)
            transform.localScale = new Vector3(locScale, locScale, locScale);
    }
    
    public virtual void Update()
    {
        // Si es la rana de INICIO
        if (isStartingFrog)
        {        
            // Si está tirando la lengua (No está saltando)
            if (!isJumping)
            {
                // "back" plays Balanceo forward from 0 and "forward" plays it in reverse, the two
                // sway directions.
                if (PlayerController.movementTo == "back")
                {
                    // Si no estaba moviéndose en esta dirección comenzar la animación
                    if (!isBackwards)
                    {
                        animation["Balanceo"].normalizedTime = 0;
                        animation["Balanceo"].speed = animationSpeed;
                        isBackwards = true;
                        isForward = false;
                        isBalanceStop = false;
                        animation.CrossFade("Balanceo");
                    }

                    // Detener la animación de Balanceo en el punto máximo de balance
                    if (animation["Balanceo"].normalizedTime >= .85f && !isBalanceStop)
                    {
                        animation.Stop();
                        isBalanceStop = true;
                    }
                }
                else if (PlayerController.movementTo == "forward")
                {
                    // Si no estaba moviéndose en esta dirección comenzar la animación
                    if (!isForward)
                    {
                        // Negative speed plays the clip backward, from its end.
                        animation["Balanceo"].normalizedTime = 1;
                        animation["Balanceo"].speed = -animationSpeed;
                        isForward = true;
                        isBackwards = false;
                        isBalanceStop = false;
                        animation.CrossFade("Balanceo");
                    }
                    
                    // Detener la animación de Balanceo en el punto máximo de balance
                    if (animation["Balanceo"].normalizedTime <= .15f && !isBalanceStop)
                    {
                        animation.Stop();
                        isBalanceStop = true;
                    }
                }
                else if (PlayerController.movementTo == "jump" && !isJumping)
                {
					// Iniciar la animación
                    ballSound.PlayJump();
                    // isJumping never resets here, so after jumping the starting frog ignores
                    // input for good.
                    animation.CrossFade("Salto");
                    isJumping = true;
                }
                else
                {
					// Ejecutar animación de Idle
                    animation.CrossFade("Idle");
                    isForward = false;
                    isBackwards = false;
                    isBalanceStop = false;
                }
                
            }
            // Si está saltando
            else
            {
                // Si se acabó de ejecutar la animación de salto
                if (animation["Salto"].normalizedTime > .9f)
                {
                    // Indicarle al sistema que dejó de moverse
                    if (GUISettingss.isStarting)
                        GUISettingss.isStarting = false;
                }
            }
        }
        // Si es una rana Clone
        else if (!isChomp)
        {       
            if (enemy != null)
            {
                // Actualizar el tiempo con respecto a la distancia y desplegar animación
                animation["Bite"].time += Time.deltaTime;
                innerDistance = enemy.transform.position - transform.position;
                // Inside range, normalizedTime goes from 0 at distanceToEat to 0.5 at distance 0;
                // for example range 4 and distance 2 gives 0.25.
                if (innerDistance.magnitude <= distanceToEat)
                {
                    // Si no estaba lista para mostrar la animación, hacerlo ahora
                    if (!isToChomp)
                    {
                        isToChomp = true;
                        animation.CrossFade("Bite");
                    }
                    // Moverse en la animación dependiendo de la distancia
                    animation["Bite"].normalizedTime = .5f - innerDistance.magnitude * invertDistance * .5f;
                }
                else
                {
                    // Si ya se ejecutó la animación de comer pero la araña está lejos, detener el ciclo
                    if (isToChomp)
                    {
                        isToChomp = false;
                        animation.Stop();
                    }
                }
            }
        }
        // Si es una rana Clon y se comió la araña
        else
        {
            // Desplegar su animación
            animation.CrossFade("Chomp");
        }
    }
}
