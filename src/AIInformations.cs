/*
 * Declares two classes, both without any members.
 */
using UnityEngine;


public class AIInformationFactory  {
}

public class AIInformations {
}
