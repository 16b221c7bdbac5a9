/*
 * An immutable message carrying one position vector in Positon.
 */
using UnityEngine;

namespace Pelraro.Messaging.Request {

    public class FigurePositionChangeRequest {
        public Vector3 Positon {
            get; 
            private set;
        }
        public FigurePositionChangeRequest(Vector3 position) {
            Positon = position;
        }
    }
}
