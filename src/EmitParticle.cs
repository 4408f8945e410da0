/*
 * Restarts the legacy ParticleEmitter on this object each time it is enabled, clearing old
 * particles first. It stops and disables the emitter when the object is disabled. Without an
 * emitter, both steps do nothing.
 */
using UnityEngine;

public class EmitParticle :MonoBehaviour 
{
	//脚本所在对象上的粒子发射器
	ParticleEmitter emit;
	// Use this for initialization
	void Awake ()
    {
        emit = GetComponent<ParticleEmitter>();
	}
	
    private void OnEnable()
    {
        if (emit != null)
        {
            //清空内部粒子
            emit.ClearParticles();
            //让粒子发射器开始工作
            emit.emit = true;
            // 开启组件
            emit.enabled = true;

        }
    }
    private void OnDisable()
    {
        //如果粒子发射器不是空
        if (emit != null)
        {
            //让粒子发射器停止工作
            emit.emit = false;
            // 禁用组件
            emit.enabled = false;
        }
    }
}
