// The life-form spawning code names the kinds of animals BasicLifeFormType: they are the AnimalType kinds
global using BasicLifeFormType = Controllers.World.Spawn.AnimalType;
