using UnityEngine;

public class HSMBBStateRegular : HSMBBStateBase<HSMBBStateRegular> {

}
