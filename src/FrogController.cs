using UnityEngine;
using System;

/// <summary>
/// Turns the frog's eyes toward the spider; past the vision cone it aims at a clamped point on the
/// cone edge.
/// </summary>
[Serializable]
public class FrogController : MonoBehaviour
{
    public float maxVisionAngle;								// Máximo ángulo de vision donde se puede detecar a la araña
    public bool isStartingFrog;									// Si es la rana de origen

    private Transform eyes;										// El transform de los ojos de la rana
    private Transform rightEye;									// El transform del ojo derecho de la rana
    private Transform leftEye;									// El transform del ojo izquierdo de la rana
    private Transform frontView;								// El transform que se utiliza cuando la araña está a los lados de la rana
    private Vector3 lookVector;									// Vector para la posición del objeto para cuando la rana no puede llegar a ver hacia la araña
    private Vector3 eyesOrig;                           		// El vector del punto de donde parte la vista
    private GameObject spider;									// Gameobject de la araña
    private float tanValue;										// Valor de la tanjente con respecto al ángulo máximo de vista recibido
    private float vectAngle;									// Angulo	de vista a la araña
    private float dotProd;										// Producto punto para saber si la araña está a la derecha o izquierda de la vista de la rana

    public virtual void Start()
    {
        // Asignar la tanjente del ángulo de vista a la que tiene la rana
        tanValue = Mathf.Tan(maxVisionAngle * Mathf.PI / 180);

        // Buscar el objeto de los ojos de acuerdo a si es la rana de origen o no
        if (isStartingFrog)
		{
            eyes = transform.Find("Cuerpo").Find("ROOT").Find("Hombros").Find("Ojos");
		}
        else
        {
            // Tries Cuerpo/Ojos first and then ROOT/Hombros/Ojos, to fit the two clone
            // hierarchies.
            if (transform.Find("Cuerpo") != null)
                eyes = transform.Find("Cuerpo").Find("Ojos");
            
            if (eyes == null)
                eyes = transform.Find("ROOT").Find("Hombros").Find("Ojos");
        }

        // Buscar el objeto del origen de la visión y el ojo izquierdo y derecho
        frontView = eyes.Find("PoV");
        rightEye = eyes.Find("Ojo Der");
        leftEye = eyes.Find("Ojo Izq");

        // Buscar el origen de la araña
        spider = GameObject.Find("Spider(Clone)");

        // Almacenar vector original de los ojos
        eyesOrig = eyes.localPosition;
    }

    public virtual void Update()
    {
        // Si está disponible la araña y los dos ojos, comenzar el cálculo para su visión
        if (spider != null && rightEye != null && leftEye != null)
        {
            // Verificar el ángulo en el que la araña está del ojo para mover a este
            vectAngle = Vector3.Angle(eyes.forward, spider.transform.position - eyes.position);

            // Si está dentro del ángulo de vision maximo sigue la araña
            if (vectAngle <= maxVisionAngle)
            {
                rightEye.LookAt(spider.transform);
                leftEye.LookAt(spider.transform);
            }
            // Si el ángulo de visión es mayor al máximo de visión, pero está viendo hacia la derecha
            else if (vectAngle <= 90)
            {
				// The PoV point sits five units ahead of the eyes and is pushed toward the spider's
				// side by 5·tan(angle), so the eyes stop at the cone limit.
				lookVector = spider.transform.position - eyes.position;
				lookVector -= eyes.forward * Vector3.Dot(lookVector, eyes.forward);
				frontView.position = eyes.position + eyes.forward * 5 + lookVector.normalized * 5 * tanValue;
				rightEye.LookAt(frontView);
                leftEye.LookAt(frontView);
            }
            // Si está fuera del campo de visión y hacia la izquierda
            else
            {
                // The sign of the dot with eyes.right picks which side of the cone the PoV point
                // goes to.
                dotProd = Vector3.Dot(spider.transform.position - eyes.position, eyes.right);
                lookVector = eyes.right;
                frontView.position = eyes.position + eyes.forward * 5 + lookVector.normalized * 5 * tanValue * Mathf.Sign(dotProd);
                rightEye.LookAt(frontView);
                leftEye.LookAt(frontView);
            }
        }

        // Si la araña no fue encontrada, vuelve a buscarla
        if (spider == null)
            spider = GameObject.Find("Spider(Clone)");
    }
}
