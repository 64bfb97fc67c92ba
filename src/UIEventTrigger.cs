using UnityEngine;
using UnityEngine.EventSystems;
