using UnityEngine;
using CnControls;

[RequireComponent(typeof(CharacterController))]
public class ThidPersonExampleController : MonoBehaviour 
{
    private Transform _mainCameraTransform;
    private Transform _transform;

    private CharacterController _characterController;


    public float MovementSpeed = 10f;

    void OnEnable()
    {
        _mainCameraTransform = Camera.main.GetComponent<Transform>();
        _characterController = GetComponent<CharacterController>();
        _transform = GetComponent<Transform>();
    }
    public void Update()
    {
        Vector3 movementVector = new Vector3(CnInputManager.GetAxis(咱.剼), CnInputManager.GetAxis(咱.剽));
        Vector3 moveVector = Vector3.zero;

        // Tiny stick input is ignored, so an idle character keeps its last facing.
        if (movementVector.sqrMagnitude > 0.001f)
        {
            // forward relative to camera rotation!
            moveVector = _mainCameraTransform.TransformDirection(movementVector);
            // Flattened to the ground plane so camera pitch can't tilt movement; normalizing then
            // restores full length before MovementSpeed scales it.
            moveVector.y = 0f;

            moveVector.Normalize();
            _transform.forward = moveVector;
            moveVector *= MovementSpeed;
        }

        // Gravity is added every frame, including when there is no input, so the controller keeps
        // pressing down.
        moveVector += Physics.gravity;

        // Scaled by frame time so speed does not depend on frame rate.
        _characterController.Move(moveVector * Time.deltaTime);
    }
}
