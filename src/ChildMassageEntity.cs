using System.Collections.Generic;

public class ChildMassageEntity
{
    /// <summary>
    /// A massage topic as its steps screen lists it: each step is a PointData whose
    /// description_name is the step's name and idindex its MassageDetailItem id.
    /// </summary>
    public class MassageData
    {
        public string illnessName;
        public List<PointData> massageDatas;
    }
}
