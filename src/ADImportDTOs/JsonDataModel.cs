/*
 * Plain serializable data classes that describe an imported project: project info, packages of
 * models, and a tree of hierarchy elements. Each model has a type string, properties, a template,
 * and asset and category strings. Properties hold ids, display data, and input and output pins
 * whose connections point elsewhere by string ids, not by object references. The classes hold only
 * public fields and no logic, so a field-based serializer such as Unity's JsonUtility can read
 * them.
 */
using System;

namespace ADImportDTOs
{
    [Serializable]
    public class ADProjectDTO
    {
        public ProjectDTO Project;
        public PackageDTO[] Packages;
        public HierarchyElementDTO Hierarchy;
    }

    [Serializable]
    public class ProjectDTO
    {
        public string Name;
        public string DetailName;
        public string Guid;
        public string TechnicalName;
    }

    [Serializable]
    public class PackageDTO
    {
        public string Name;
        public string Description;
        public ModelDTO[] Models;
    }

    [Serializable]
    public class ModelDTO
    {
        public string Type;
        public PropertiesDTO Properties;
        public TemplateDTO Template;
        public string AssetRef;
        public string Category;
    }

    [Serializable]
    public class PropertiesDTO
    {
        public string TechnicalName;
        public string Id;
        /// <summary>
        /// Parent and Target are plain strings; nothing here resolves them to other objects.
        /// </summary>
        public string Parent;
        public string Target;
        public string DisplayName;
        public ImageDTO PreviewImage;
        public ColorDTO Color;
        public string Text;
        public string ExternalId;

        public InputPinDTO[] InputPins;
        public OutputPinDTO[] OutputPins;
    }

    [Serializable]
    public class TemplateDTO
    {
        public EventInQueueDTO EventInQueue;
        public EventGroupInQueueDTO EventGroupInQueue;
        public EventElementInfoDTO EventElement;
        public BlackoutEventInfoDTO BlackoutEvent;
    }

    [Serializable]
    public class EventInQueueDTO
    {
        public int Priority;
        public bool UseOnce;
        public string Conditions;
        public string Event;
    }

    [Serializable]
    public class EventGroupInQueueDTO
    {
        public int Priority;
        public bool UseOnce;
        public string Conditions;
        public string[] Events;
    }

    [Serializable]
    public class EventElementInfoDTO
    {
        public string Sound;
    }

    [Serializable]
    public class BlackoutEventInfoDTO
    {
        public float EntranceTimePassing;
        public float EntranceDistancePassing;
    }

    [Serializable]
    public class ImageDTO
    {
        public string Asset;
    }

    [Serializable]
    public class ColorDTO
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }

    [Serializable]
    public class InputPinDTO
    {
        public string Text;
        public string Id;
        public string Owner;
        public ConnectionDTO[] Connections;
    }

    [Serializable]
    public class OutputPinDTO
    {
        public string Text;
        public string Id;
        public string Owner;
        public ConnectionDTO[] Connections;
    }

    [Serializable]
    public class ConnectionDTO
    {
        public ColorDTO Color;
        public string Label;
        /// <summary>
        /// Connections name their endpoints by string only, so a lookup by id is needed to reach
        /// the pin or element.
        /// </summary>
        public string TargetPin;
        public string Target;
    }

    [Serializable]
    public class HierarchyElementDTO
    {
        public string Id;
        public string TechnicalName;
        public string Type;
        /// <summary>
        /// Recursive field: each element holds children of its own type, so the hierarchy forms a
        /// tree.
        /// </summary>
        public HierarchyElementDTO[] Children;
    }
}
